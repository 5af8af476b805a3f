using UnityEngine;

public class FloatParameterAnimator : ParameterAnimator {

    [System.Serializable]
    public class CFloat : CParameter {
        public string floatName = string.Empty;

        public AnimationCurve value = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));

        /// <summary>
        /// The curve is sampled with the normalized time from ParameterAnimator and the result
        /// written to the shader float.
        /// </summary>
        public override void Update(float time) {
            float f = value.Evaluate(time);
            material.SetFloat(floatName, f);
        }
    }

    public FloatParameterAnimator.CFloat fParameter = new FloatParameterAnimator.CFloat();

    /// <summary>
    /// Awake runs after the fields are loaded, so parameter points at the serialized fParameter
    /// instance.
    /// </summary>
    void Awake(){
        parameter = fParameter;
    }
}
