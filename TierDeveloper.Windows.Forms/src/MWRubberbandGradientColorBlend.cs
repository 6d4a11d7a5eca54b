/*
 * Holds one gradient colour stop, made of a colour (CornflowerBlue by default) and a position from
 * 0 to 1. Its static helpers split an array of stops into matching colour and position arrays.
 */
using System.Drawing;

namespace TierDeveloper.Windows.Forms
{
    public class MWRubberbandGradientColorBlend
    {
        private Color cColor = Color.CornflowerBlue;
        private float fPosition;

        public Color Color
        {
            get
            {
                return this.cColor;
            }
            set
            {
                this.cColor = value;
            }
        }

        public float Position
        {
            get
            {
                return this.fPosition;
            }
            set
            {
                // Out-of-range values are ignored rather than clamped. For example, setting 1.5
                // keeps the old position.
                if ((double)value < 0.0)
                    return;
                if ((double)value > 1.0)
                    return;
                this.fPosition = value;
            }
        }

        public MWRubberbandGradientColorBlend()
        {
        }

        public MWRubberbandGradientColorBlend(Color cColor, float fPosition)
        {
            this.cColor = cColor;
            // The value is stored without the range check that the Position setter applies.
            this.fPosition = fPosition;
        }

        /// <summary>
        /// Each colour keeps its input index. A null array or a null element throws an exception.
        /// </summary>
        public static Color[] GetColorArray(MWRubberbandGradientColorBlend[] amwrgcb)
        {
            Color[] colorArray = new Color[amwrgcb.Length];
            for (int index = 0; index < amwrgcb.Length; ++index)
                colorArray[index] = amwrgcb[index].Color;
            return colorArray;
        }

        /// <summary>
        /// Each position lines up by index with the array from GetColorArray, so the two arrays can
        /// be used together.
        /// </summary>
        public static float[] GetPositionArray(MWRubberbandGradientColorBlend[] amwrgcb)
        {
            float[] numArray = new float[amwrgcb.Length];
            for (int index = 0; index < amwrgcb.Length; ++index)
                numArray[index] = amwrgcb[index].Position;
            return numArray;
        }
    }
}
