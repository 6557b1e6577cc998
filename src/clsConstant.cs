/*
 * Acts as a numeric leaf of an expression: evaluation returns the stored double, cloning copies
 * only that value, and serialization writes and reads it under the single key "v". None of the
 * inherited variable or term arrays are stored with it.
 */
using System;
using System.Runtime.Serialization;

namespace EPMath
{
    /// <summary>
    /// Summary description for clsConstant.
    /// </summary>
    [Serializable]
    public class clsConstant : clsExpression, ISerializable
    {
        public double dValue = 0;
        public clsConstant()
        {
        }
        //------------------------------
        public override double evaluate()
        {
            return dValue;
        }
        //------------------------------
        public override clsExpression Clone2()
        {
            clsConstant obj = new clsConstant();
            obj.dValue = dValue;
            return obj;
        }
        //------------------------------
        public override string ToString()
        {
            // The "R" round-trip format is meant to give text that parses back to the same double.
            // Invariant culture keeps the decimal separator as '.' on every machine, so 2.5 prints
            // as "2.5" and never "2,5".
            return dValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }
        //----------------------------------------
        //serialization
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("v", dValue);
        }
        //----------------------------------------
        protected clsConstant(SerializationInfo info, StreamingContext context)
        {
            dValue = info.GetDouble("v");
        }
    }
    //=====================================
   
}
