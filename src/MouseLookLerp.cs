/*
 * Eases the object's local rotation toward yaw AngleX and pitch AngleY each LateUpdate, while the
 * chosen mouse button is held or always when key is None. The angles come from mouse movement
 * scaled by the field of view, or, when a target is set and Game.GetDifficulty() is at most 1,
 * from the direction to that target. SetAngles and GetAngles use (pitch, yaw) order, the reverse
 * of the field order.
 */
using UnityEngine;
 
[AddComponentMenu("Camera-Control/Mouse Look Smooth")]
public class MouseLookLerp : MonoBehaviour {
	
	public enum ActivateButton {
		/// <summary>
		/// None is cast to -1 for the input calls; LateUpdate then forces activation regardless.
		/// </summary>
		None = -1,
		MouseLeft = 0,
		MouseRight = 1,
		MouseMiddle = 2
	}
	
	public ActivateButton key = ActivateButton.None;
	
	public bool useX = true;
	public bool useY = true;
    public float verticalMin = 0f;
    GameObject viewTarget;

    [HideInInspector]
    public bool lookAtTarget = false;
    bool activated = false;
	
	Vector2 _angles
	{
		get
		{
			return new Vector2(AngleX, AngleY);
		}
		set
		{
			AngleX = value.x;
			AngleY = value.y;
		}
	}
	
	[SerializeField]
	float AngleX;
	
	[SerializeField]
	float AngleY;
	
	public float sensitivityMin = 10f;
	public float sensitivityMax = 100f;
    public float sensitivity = 0.3f;
	public float speed = 1.0f;
	
	public float verticalMax = 80f;
	public int frameRate = 100;
    public Vector2 angles;
	
	void OnEnable()
	{
		activated = (key == ActivateButton.None);
	}
	
	void OnDisable()
	{
		activated = false;
	}
	
	void LateUpdate () 
	{
		if(Game.pause) return;
		
		if(Input.GetMouseButtonDown((int)key)) activated = true;
 	 	if(Input.GetMouseButtonUp((int)key)) activated = false;
 	 	if(key == ActivateButton.None) activated = true;
		
        // For example, sensitivity 0.3 between 10 and 100 gives 37, and times a 60 degree fov that
        // gives 2220 degrees per unit of Mouse X.
        float sens = Mathf.Lerp(sensitivityMin, sensitivityMax, sensitivity) * camera.fov;
		
		if(activated) {
            // At difficulty above 1 the aim assist is skipped and the mouse turns the view.
            if (lookAtTarget && viewTarget != null && Game.GetDifficulty() <= 1) {
                // The look rotation is set in world space and read back as localRotation so the
                // angles are parent-relative; the old world rotation is then restored so the
                // easing below starts from the current pose.
                Quaternion targetRotation = Quaternion.LookRotation(viewTarget.transform.position - transform.position);
                Quaternion initial = transform.rotation;
                transform.rotation = targetRotation;
                targetRotation = transform.localRotation;
                transform.rotation = initial;
                AngleX = targetRotation.eulerAngles.y;
                AngleY = targetRotation.eulerAngles.x;

                // Euler pitch comes back in 0 to 360, and a value between 90 and 270 is upside
                // down, so yaw turns 180 and pitch is mirrored; pitch 100 with yaw 30 becomes
                // pitch 80 with yaw 210.
                if (AngleY > 90f && AngleY < 270f) {
                    if(AngleX > 180f) {
                        AngleX -= 180f;
                    }
                    else {
                        AngleX += 180f;
                    }
                    AngleY = 180f - AngleY;
                }
                else if (AngleY > 270f) {
                    // For example, 350 becomes -10, on the same signed scale as verticalMin and
                    // verticalMax.
                    AngleY -= 360f;
                }
            }
            else
            {
                if (useX)
                {
                    // Get the Mouse X movement and convert it into degrees of rotation
                    AngleX += Input.GetAxis("Mouse X") * sens;
                    // ClampAngle wraps once by 360 before clamping, so yaw 370 becomes 10.
                    AngleX = ClampAngle(AngleX, -360, 360);
                }

                if (useY)
                {
                    AngleY -= Input.GetAxis("Mouse Y") * sens;
                    // With the defaults, pitch stays between 0 and 80.
                    AngleY = ClampAngle(AngleY, verticalMin, verticalMax);
                }
            }

            Quaternion target = Quaternion.Euler(AngleY, AngleX, 0f);
			
			// Quaternion.Lerp clamps its factor to 1, so when speed times frame time reaches 1 the
			// rotation snaps to the target; smaller values ease in over several frames.
			target = Quaternion.Lerp(transform.localRotation, target, speed * Time.deltaTime);
			
			transform.localRotation = target;
			
		}
	}
	
	/// <summary>
	/// x is pitch and goes to AngleY, y is yaw and goes to AngleX; the rotation is applied at once
	/// without easing.
	/// </summary>
	public void SetAngles(float x, float y) {
        AngleX = y;
		AngleY = x;
		
		transform.localRotation = Quaternion.Euler(AngleY, AngleX, 0f);
	}
	
	public Vector2 GetAngles() {
		return new Vector2(AngleY, AngleX);
	}
	
	public void ResetAngles() {
		SetAngles(0,0);
	}
	
	static float ClampAngle (float angle, float min, float max) {
		if (angle < -360f) {
			angle += 360f;
		} else if(angle > 360f) {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
	}
	
	void Start () 
	{
		if(key == ActivateButton.None) {
			activated = true;
		} else {
			activated = false;
		}
		
		if(rigidbody) {
			rigidbody.freezeRotation = true;
		}

        UpdateSensitivity();
	}
	
	public void ResetControl(ActivateButton myKey) {
		if( myKey == ActivateButton.None ) {
			activated = true;
		} else {
			activated = false;
		}
	
		key = myKey;
	}
	
	public void UpdateSensitivity() {
        // Reads the stored sensitivity preference, defaulting to 0.3; it is read in Start and
        // whenever this is called.
        sensitivity = PlayerPrefs.GetFloat("sensitivity", 0.3f);
	}

    public void SetTarget(GameObject target)
    {
        viewTarget = target;
        lookAtTarget = true;
    }

    public void RemoveTarget(GameObject target)
    {
        // lookAtTarget stays true, but with viewTarget null the mouse branch runs again.
        if (viewTarget == target) viewTarget = null;
    }

}
