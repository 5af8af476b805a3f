/*
 * Tweens the target object's position and rotation to a marker transform over time seconds with
 * easeInOutSine. The move can come from named markers, indexed points or an "OnMove" Messenger
 * event naming the object to move to. Position and rotation tweens share duration and ease, so
 * they end together. The listener is added in OnEnable and removed in OnDisable, so only enabled
 * components react.
 */
using UnityEngine;

public class MoveTo : MonoBehaviour {
	
	public GameObject target;
	public Transform defaultPosition;
	public Transform startPosition;
	public Transform optionsPosition;
    public Transform exitPosition;

    public Transform[] points = new Transform[0];

    public float time = 1;

    void OnEnable() {
        Messenger<string>.AddListener("OnMove", OnMove);
    }

    void OnDisable() {
        Messenger<string>.RemoveListener("OnMove", OnMove);
    }

    public void MoveToStart() {
        // Passing a Transform lets iTween take the marker's position here and its rotation in
        // RotateTo.
        iTween.MoveTo(target, iTween.Hash("position", startPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
        iTween.RotateTo(target, iTween.Hash("rotation", startPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
    }

    public void MoveToOptions() {
        iTween.MoveTo(target, iTween.Hash("position", optionsPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
        iTween.RotateTo(target, iTween.Hash("rotation", optionsPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
    }

    public void MoveToExit() {
        iTween.MoveTo(target, iTween.Hash("position", exitPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
        iTween.RotateTo(target, iTween.Hash("rotation", exitPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
    }

    public void MoveToDefault() {
        iTween.MoveTo(target, iTween.Hash("position", defaultPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
        iTween.RotateTo(target, iTween.Hash("rotation", defaultPosition, "easetype", iTween.EaseType.easeInOutSine, "time", time));
    }

    public void ResetToDefault() {
        target.transform.position = defaultPosition.position;
        target.transform.rotation = defaultPosition.rotation;
    }

    /// <summary>
    /// pointId must index points, from 0 to points.Length - 1.
    /// </summary>
    public void MoveToPoint(int pointId) {
        iTween.MoveTo(target, iTween.Hash("position", points[pointId], "easetype", iTween.EaseType.easeInOutSine, "time", time));
        iTween.RotateTo(target, iTween.Hash("rotation", points[pointId], "easetype", iTween.EaseType.easeInOutSine, "time", time));

    }

    /// <summary>
    /// The name is looked up on each event with GameObject.Find, which finds only active objects;
    /// the tweens then read that object's transform for position and rotation.
    /// </summary>
    void OnMove(string to) {
        GameObject playerTo = GameObject.Find(to);
        iTween.MoveTo(target, iTween.Hash("position", playerTo.transform, "easetype", iTween.EaseType.easeInOutSine, "time", time));
        iTween.RotateTo(target, iTween.Hash("rotation", playerTo.transform, "easetype", iTween.EaseType.easeInOutSine, "time", time));
    }
}
