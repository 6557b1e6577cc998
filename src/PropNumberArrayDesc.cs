/*
 * Describes the number-array property for the editor. clsInit creates a PropNumberArray and
 * in-place editing is off. The selection-dialog hook returns false without showing a dialog or
 * setting retValue.
 */
using System;
using System.Windows.Forms;
using EPControl;
namespace EPMath
{
	public class PropNumberArrayDesc :clsPropertyDesc , ICloneable 
	{
		protected override void clsInit()
		{
			objProperty = new PropNumberArray();
		}
		public PropNumberArrayDesc()
		{
		}

		public PropNumberArrayDesc(int idx, bool common, object sample):base(idx, common,sample)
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
		
		public override bool showSelectionDialog(Form frmOwner, ref object retValue)
		{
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
