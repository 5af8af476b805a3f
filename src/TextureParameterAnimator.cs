/*
 * Animates the offset or scale of a named texture property, building a Vector2 from curves x and y
 * evaluated at the normalized time ParameterAnimator supplies.
 */
using UnityEngine;

public class TextureParameterAnimator : ParameterAnimator {

    [System.Serializable]
    public class CTexture : CParameter {
        public enum TextureParameter { Scale, Offset }

        public string textureName = "_MainTex";

        public TextureParameter tparameter = TextureParameter.Offset;

        /// <summary>
        /// Both curves default flat at 0, so Scale gives a zero-sized texture until keys are
        /// edited.
        /// </summary>
        public AnimationCurve x = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
        public AnimationCurve y = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));

        public override void Update(float time) {
            Vector2 modifier = new Vector2(x.Evaluate(time), y.Evaluate(time));

            if (tparameter == TextureParameter.Offset) {
                material.SetTextureOffset(textureName, modifier);
            } else {
                material.SetTextureScale(textureName, modifier);
            }
        }
    }

    public TextureParameterAnimator.CTexture textureParameter = new TextureParameterAnimator.CTexture();

    /// <summary>
    /// Points the base class's parameter at the serialized textureParameter before OnEnable assigns
    /// its material.
    /// </summary>
    void Awake(){
        parameter = textureParameter;
    }
}
