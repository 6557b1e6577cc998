/*
 * Represents a named variable in an expression: evaluate returns dValue, which is set on the
 * shared table's variable before the expression is evaluated. It has no terms of its own, so
 * AssignVariables does nothing and SetParent only records the parent.
 */
using System;
using System.Runtime.Serialization;

namespace EPMath
{
	/// <summary>
	/// Summary description for clsVariable.
	/// </summary>
	[Serializable]
	public sealed class clsVariable : clsExpression,ISerializable,ICloneable
	{
		/// <summary>
		/// CreateVariable looks variables up by this name, and the performer uses it as the
		/// run-data key.
		/// </summary>
		public string sName="";
		public double dValue=0;
        //Constructors
		public clsVariable(){}
        //=====================================
        public override void AssignVariables()
        {
        }  
        //=====================================
        public override void SetParent(clsExpression p)
        {
            objParent=p;
        }

        #region ICloneable Members

        object System.ICloneable.Clone()
        {
            return Clone2();
        }

        /// <summary>
        /// The copy gets the name and value but no parent. clsExpression.Clone2 sets the parent
        /// with SetParent right after cloning.
        /// </summary>
        public override clsExpression Clone2()
        {
            clsVariable obj = new clsVariable();
            obj.sName = sName;
            obj.dValue = dValue;
            return obj;
        }

        #endregion
        //=====================================
        public override double evaluate()
        {
            return dValue;
        }
        //----------------------------------------
		//serialization
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the name is written, so a loaded variable's dValue stays 0 until a value is
			// assigned before evaluation.
			info.AddValue("n",sName);
		}
		//----------------------------------------
		public clsVariable(SerializationInfo info, StreamingContext context)
		{
			sName=info.GetString("n");
		}
        
        public override string ToString()
        {
            return sName;
        }
        
    }
}
