/*
 * Runs a lift cabin through a signal-driven cycle of opening doors, waiting for a user, closing
 * and moving between floors spaced floorHeight apart. Signal is the one dispatcher: "open" leads
 * to "wait", whose timed check later signals "close", "move" or "wait" again, and "close" signals
 * "move" or "wait", so the lift keeps polling rather than idling. MoveToFloor tweens the cabin and
 * updates currentFloor only after the travel time has passed. inputFloor holds the requested
 * floor, with -1 meaning none.
 */
using UnityEngine;
using System.Collections;

public class LiftSystem : MonoBehaviour {

    public enum States { Inactive, WaitingForEnter, WaitingForInput, WaitingForExit, Moving, Arrived, None };

    public Transform liftObject;
    public BoxCollider trigger;

    public float liftSpeed = 1.0f;
    public float floorHeight = 6.0f;

    public int currentFloor;
    public int inputFloor=-1;

    public bool isUserInside = false;

    private GameObject[] shaftDoors=new GameObject[0];

    public float waitTime = 10.0f;

    public States currentState = States.None; 

    private float groundHeight;

    void Start(){
        currentState=States.Inactive;
        // Floor n sits at groundHeight + n * floorHeight; a cabin at y 20 on floor 2 with
        // floorHeight 6 gives groundHeight 8, so floor 0 is at y 8.
        groundHeight = liftObject.position.y - currentFloor * floorHeight;
    }

    /// <summary>
    /// Scripted run: floor 1, user in, close, floor 2, user out, close; then requesting the current
    /// floor opens the doors in place, and -1 only logs an undefined floor.
    /// </summary>
    IEnumerator LiftTest() {
        inputFloor = 1;
        Signal("move");
        yield return new WaitForSeconds(6);

        isUserInside = true;
        yield return new WaitForSeconds(1);

        Signal("close");
        yield return new WaitForSeconds(1);

        inputFloor = 2;
        Signal("move");
        yield return new WaitForSeconds(6);

        isUserInside = false;
        yield return new WaitForSeconds(1);

        Signal("close");

        yield return new WaitForSeconds(10);
        inputFloor = currentFloor;
        Signal("move");
        yield return null;
        inputFloor = -1;
        Signal("move");
    }

    /// <summary>
    /// Every "move" signal restarts this, so a new request replaces one in flight; the distance
    /// comes from the cabin's live position.
    /// </summary>
    IEnumerator MoveToFloor(int floor) {
        Debug.Log("moving to: " + floor);
        if (NeedToMoveToFloor(floor)) {
            Debug.Log("need to move floor: " + floor);
            float distance = CountDistance(floor);
            float time = Mathf.Abs(distance) / liftSpeed;

            MoveToFloorByTime(distance, time);
            yield return new WaitForSeconds(time);

            // Reached only if the travel time passes without interruption; clearing inputFloor
            // keeps NeedToMoveToFloor false until a floor is set again.
            currentFloor = floor;
            inputFloor = -1;
            Signal("open");
            currentState = States.Arrived;
        } else if (OnSameFloor()) {
            Debug.Log("same floor: opening doors");
            Signal("open");
        } else {
            Debug.Log("floor is undefined: waiting....");
        }

    }

    bool OnSameFloor() {
        return (currentFloor == inputFloor);
    }

    /// <summary>
    /// A stopped move leaves currentFloor at the departure floor and currentState at Moving, so on
    /// a ride from 0 toward 2, a new request for 0 still returns true and sends the cabin back.
    /// </summary>
    bool NeedToMoveToFloor(int floor) {
        return (floor > -1 && (OnSameFloor() == false || currentState == States.Moving));
    }

    /// <summary>
    /// Signed result from where the cabin is: moving from floor 3 to floor 1 at height 6 gives -12,
    /// so the cabin goes down.
    /// </summary>
    float CountDistance(float floor) {
        return (floor * floorHeight + groundHeight - liftObject.position.y);
    }

    void MoveToFloorByTime(float distance, float time) {
        Debug.Log(distance + "; " + time);

        currentState = States.Moving;

        //get target position
        Vector3 targetPosition = new Vector3(0, distance, 0);
        // The target is relative to the cabin's current position, which may lie between floors.
        targetPosition += liftObject.transform.position;

        //set target attributes
        object[] attributes = new object[] { "position", targetPosition, "time", time, "easetype", iTween.EaseType.linear };

        //set iTween hash
        Hashtable hash = iTween.Hash(attributes);

        //call iTween
        iTween.MoveTo(liftObject.gameObject, hash);
    }

    /// <summary>
    /// A hit also records true in isUserInside; a miss leaves the field unchanged.
    /// </summary>
    bool IsUserInside() {
        GameObject player = GameObject.FindWithTag("Player");

        if (trigger.bounds.Contains(player.transform.position)) {
            isUserInside = true;
            return true;
        }
        return false;
    }

    void Signal(string signalType){
        switch (signalType) {
            case "open":
                OpenDoors(currentFloor);
                break;
            case "wait":
                Wait();
                break;
            case "close":
                CloseDoors(currentFloor);
                break;
            case "move":
                // The string form is used on both calls because StopCoroutine by name only stops
                // coroutines started by name.
                StopCoroutine("MoveToFloor");
                StartCoroutine("MoveToFloor", inputFloor);
                break;
            }
    }

    void OpenDoors(int floor) {
        Debug.Log("opening doors at: " + floor);

        if (shaftDoors.Length > floor && shaftDoors[floor] != null) {
            shaftDoors[floor].SendMessage("open");
        }

        if (liftObject != null) {
            liftObject.SendMessage("PlayOpening");
        }

        Signal("wait");
    }

    /// <summary>
    /// Both waits are stopped first so only one pending check runs; a user outside is rechecked
    /// after waitTime, and one inside after 2 seconds to look for a floor choice.
    /// </summary>
    void Wait() {
        Debug.Log("waiting for: " + waitTime);
        StopCoroutine("WaitForUserToEnter");
        StopCoroutine("WaitForUserInput");

       if (IsUserInside() == false) {
            StartCoroutine("WaitForUserToEnter", waitTime);
        } else {
            StartCoroutine("WaitForUserInput", 2.0f);
        }
    }

    void CloseDoors(int floor) {
        liftObject.SendMessage("PlayClosing");
        if (shaftDoors.Length > floor && shaftDoors[floor] != null) {
            shaftDoors[floor].SendMessage("close", SendMessageOptions.DontRequireReceiver);
        }

        if (NeedToMoveToFloor(inputFloor)) {
            Signal("move");
        } else {
            Signal("wait");
        }
    }

    IEnumerator WaitForUserToEnter(float time) {
        Debug.Log("waiting to enter");
        yield return new WaitForSeconds(time);

        if (IsUserInside()){
            Signal("close");
        } else {
            Signal("wait");
        }
    }

    IEnumerator WaitForUserToExit(float time) {
        Debug.Log("waiting to exit");
        yield return new WaitForSeconds(time);

        if (isUserInside == false){
            Signal("close");
        } else {
            Signal("wait");
        }
      }

    void SetFloor(int floor) {
        inputFloor = floor;
    }

    IEnumerator WaitForUserInput(float time) {
        Debug.Log("waiting for input");
        yield return new WaitForSeconds(time);

        if (NeedToMoveToFloor(inputFloor)) {
            Signal("move");
        } else {
            Signal("wait");
        }
    }
}
