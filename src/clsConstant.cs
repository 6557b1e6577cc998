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
