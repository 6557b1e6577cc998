/*
 * Describes the expression-array property for the editor. In-place editing is off, and editing
 * goes through a dialog that is loaded with the current array and, on OK, writes the dialog's
 * result back into the property.
 */
using System;
using System.Windows.Forms;
using EPControl;
namespace EPMath
{
	public class PropExpArrayDesc :clsPropertyDesc , ICloneable 
	{
		protected override void clsInit()
		{
			objProperty = new PropExpArray();
		}
		public PropExpArrayDesc()
		{
		}
		public PropExpArrayDesc(int idx, bool common, object sample):base(idx, common,sample)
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
			using(dlgPropExpArray form = new dlgPropExpArray())
			{
				// A core value that is not an ExpArray loads the dialog with an empty array.
				form.LoadData(PropExpArray.ToExpArray(objProperty.getCoreValue()));
				if(form.ShowDialog(frmOwner)==DialogResult.OK){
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
