/*
 * Moves a lift transform to floor transforms on OnLiftCalled and OnPlayerEntered. Each trip closes
 * the doors, waits 2 seconds, tweens linearly at liftSpeed with a sound playing, then sets
 * currentFloor and opens the doors. currentFloor stays null until the first arrival, which the
 * same-floor check and ChooseNextFloor rely on.
 */
using UnityEngine;
using System.Collections;

public class LiftSystemTest : MonoBehaviour {
    [System.Serializable]
    public class MovementSettings
    {
    }

    public bool hasLiftDoors = false;
    public float liftSpeed;

    public Transform lift;
    public LiftAgent agent;

    public Transform[] floors;
    private Transform currentFloor;

    public bool hasShaftDoors = true;

    void OnLiftCalled(GameObject floorObject){
        StartCoroutine("MoveLiftTo", floorObject.transform);
   }

    IEnumerator MoveLiftTo(Transform floor) {
        if (OnSameFloor(floor) == false){
            CloseDoors();
            yield return new WaitForSeconds(2);
            // Straight-line distance to the floor transform: 12 units at liftSpeed 3 take 4
            // seconds.
            float distance= Mathf.Abs((lift.transform.position-floor.position).magnitude);
            float time = distance / liftSpeed;

            MoveToFloorByTime(floor, time);
            Sound.PlaySound(lift.gameObject);
            yield return new WaitForSeconds(time);
            Sound.StopSound(lift.gameObject);
            currentFloor=floor;
            OpenDoors();
        } else {
            OpenDoors();
        }
    }

    bool OnSameFloor(Transform floor){
        return (floor == currentFloor);
    }

    void MoveToFloorByTime(Transform target, float time){
        Vector3 targetPosition = target.position;

        //set target attributes
        object[] attributes = new object[] { "position", targetPosition, "time", time, "easetype", iTween.EaseType.linear };

        //set iTween hash
        Hashtable hash = iTween.Hash(attributes);

        //call iTween
        iTween.MoveTo(lift.gameObject, hash);
    }

    void OpenDoors() {
        if (hasLiftDoors && lift != null) {
            lift.SendMessage("PlayOpening");
        }

        if (hasShaftDoors) {
            currentFloor.FindChild("LiftDoors").gameObject.SendMessage("PlayOpening");
        }

    }

    void CloseDoors() {
        if (hasLiftDoors && lift != null) {
            lift.SendMessage("PlayClosing");
        }
        
        // Before the first arrival there is no current floor, so both it and a missing LiftDoors
        // child are skipped.
        if (hasShaftDoors && currentFloor != null){

            Transform doors = currentFloor.Find("LiftDoors");
            if (doors != null){
                doors.gameObject.SendMessage("PlayClosing");
            }
        }
    }

    void OnPlayerEntered() {
        // Stopping first cancels a trip in progress; currentFloor then still names the floor last
        // reached.
        StopCoroutine("MoveLiftTo");
        StartCoroutine("MoveLiftTo", ChooseNextFloor());
    }

    void OnPlayerLeft() {
        // Restarting the delay means rapid calls close the doors once, 2 seconds after the last
        // call.
        StopCoroutine("CloseDoorsCoroutine");
        StartCoroutine("CloseDoorsCoroutine");
    }

    IEnumerator CloseDoorsCoroutine() {
        yield return new WaitForSeconds(2);
        CloseDoors();
    }

    /// <summary>
    /// Steps to the next entry in floors, wrapping: with 3 floors, index 2 goes to 0; an unknown or
    /// null current floor counts as index 0, giving floors[1].
    /// </summary>
    Transform ChooseNextFloor(){
        int index = 0;
        for (int i = 0; i < floors.Length; i++) {
            if (floors[i] == currentFloor) {
                index = i;
            }
        }

        int nextFloor = index+1;
        if (nextFloor >= floors.Length){
            nextFloor = 0;
        }

        return floors[nextFloor];
    }
}
