using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using EPControl;
namespace EPMath
{
	/// <summary>
	/// A property holding a clsExpression; getValue() and getCoreValue() give the expression.
	/// </summary>
	[Serializable]
	public class clsPropExpression : clsProperty, ISerializable, ICloneable
	{
		public clsPropExpression()
		{
			oValue = new clsExpression();
		}
		protected clsPropExpression(SerializationInfo info, StreamingContext context):base(info, context)
		{
		}
		public override string ToDispString()
		{
			return this.ToString();
		}
		public override string ToString()
		{
			return ToString(oValue);
		}
		#region ICloneable methods
		public new object Clone()
		{
			return Clone2();
		}
		#endregion
	}
	//=====================================
	public class clsPropExpressionDesc : clsPropertyDesc, ICloneable
	{
		protected override void clsInit()
		{
			objProperty = new clsPropExpression();
		}
		public clsPropExpressionDesc(int idx, bool common, object sample):base(idx, common, sample)
		{
		}
		public override bool allowInPlaceEditing()
		{
			return false;
		}
		public override bool useSelectionDialog()
		{
			return true;
		}
		/// <summary>
		/// The editor works on the text of the current expression; the property is overwritten
		/// only when the user confirms with OK.
		/// </summary>
		public override bool showSelectionDialog(Form frmOwner, ref object retValue)
		{
			using(dlgPropExpression form = new dlgPropExpression())
			{
				form.LoadData(objProperty.getCoreValue() as clsExpression);
				if(form.ShowDialog(frmOwner)==DialogResult.OK)
				{
					objProperty.setProperty(form.objRet);
					return true;
				}
			}
			return false;
		}
		#region ICloneable Members
		public new object Clone()
		{
			return Clone2();
		}
		#endregion
	}
}
