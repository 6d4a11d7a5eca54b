/*
 * Stores one factor and position pair for a gradient blend. It also turns an array of such pairs
 * into two parallel float arrays, where element i of each comes from element i of the input. The
 * property setters ignore values outside 0 to 1, but the two-argument constructor stores its
 * arguments without checking them.
 */
namespace TierDeveloper.Windows.Forms
{
    public class MWRubberbandGradientBlend
    {
        #region fields

        /// <summary>
        /// Both fields default to 0 when the parameterless constructor is used.
        /// </summary>
        private float fFactor;
        private float fPosition;
         
        #endregion

        #region constructor
        
        public MWRubberbandGradientBlend()
        {

        }

        /// <summary>
        /// Values are assigned directly, bypassing the setters' range check. For example, new
        /// MWRubberbandGradientBlend(1.5f, 0.2f) keeps a factor of 1.5, while a later Factor = 1.5f
        /// leaves the factor unchanged.
        /// </summary>
        public MWRubberbandGradientBlend(float fFactor,float fPosition)
        {
            this.fFactor=fFactor;
            this.fPosition=fPosition;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the blend factor (0-1).
        /// Values outside this range are ignored.
        /// </summary> 
        public float Factor
        {
            get
            {
                return this.fFactor;
            }
            set
            {
                // Both bounds are inclusive. NaN fails both comparisons, so it is ignored as well.
                if ((value >= 0.0f)&&(value <= 1f))
                {
                    this.fFactor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the relative position (0-1) of the blend.
        /// Values outside this range are ignored.
        /// </summary> 
        public float Position
        {
            get
            {
                return this.fPosition;
            }
            set
            {
                if ((value >= 0.0f) && (value <= 1f))
                {
                    this.fPosition = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// An empty input gives an empty array; a null element throws NullReferenceException.
        /// </summary>
        public static float[] GetFactorArray(MWRubberbandGradientBlend[] amwrgb)
        {
            float[] afFactors = new float[amwrgb.Length];
            for (int i = 0; i < amwrgb.Length; i++)
            {
                afFactors[i] = amwrgb[i].Factor;
            }
            return afFactors;
        }

        /// <summary>
        /// Mirrors GetFactorArray, taking Position instead, so both arrays line up index by index.
        /// </summary>
        public static float[] GetPositionArray(MWRubberbandGradientBlend[] amwrgb)
        {
            float[] fPosition = new float[amwrgb.Length];
            for (int i = 0; i < amwrgb.Length; i++)
            {
                fPosition[i] = amwrgb[i].Position;
            }
            return fPosition;
        }

    }
}
