/*
 * Edits an expression array in a dialog that always works on a clone. LoadData copies the array,
 * sets the count spinner and fills the list; changing the count rebuilds the array at the new
 * length. The edit button or a double-click opens the single-expression editor on the selected
 * entry and writes its result back. After SetSelect, the count and edit controls are disabled or
 * hidden, a double-click closes with OK, and the caller reads SelectedIndex; otherwise the caller
 * reads objRet after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace EPMath
{
	/// <summary>
	/// Edits a copy of an expression array: its count, and each expression in the editor. In
	/// select mode (SetSelect) it only lets the user pick one expression.
	/// </summary>
	public class dlgPropExpArray : Form
	{
		/// <summary>
		/// This starts empty, so a dialog shown without LoadData lists no expressions.
		/// </summary>
		public ExpArray objRet = new ExpArray();
		private bool bSelect = false;
		private NumericUpDown numCount = new NumericUpDown();
		private ListBox lstExp = new ListBox();
		private Button btnEdit = new Button();
		//-----------------------------------
		public dlgPropExpArray()
		{
			Text = dlgPropExpression.GetText(8);
			ClientSize = new Size(380, 280);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			dlgPropExpression.AddLabel(this, dlgPropExpression.GetText(9), 8, 10, 200);
			numCount.SetBounds(210, 8, 80, 20);
			// The minimum is left at the control's default of 0, so the count ranges from 0 to
			// 1000.
			numCount.Maximum = 1000;
			numCount.ValueChanged += new EventHandler(numCount_ValueChanged);
			dlgPropExpression.AddLabel(this, dlgPropExpression.GetText(10), 8, 40, 364);
			lstExp.SetBounds(8, 60, 364, 140);
			// The same handler serves both controls; in select mode it confirms the pick instead
			// of opening the editor.
			lstExp.DoubleClick += new EventHandler(btnEdit_Click);
			btnEdit.Text = dlgPropExpression.GetText(7);
			btnEdit.SetBounds(8, 206, 130, 26);
			btnEdit.Click += new EventHandler(btnEdit_Click);
			Controls.Add(numCount);
			Controls.Add(lstExp);
			Controls.Add(btnEdit);
			Button btnOK = dlgPropExpression.AddButtons(this, 380, 280);
			btnOK.DialogResult = DialogResult.OK;
		}
		//-----------------------------------
		/// <summary>
		/// The dialog works on a copy; the caller reads objRet after OK.
		/// </summary>
		public void LoadData(ExpArray ea)
		{
			// Because the dialog edits a clone, cancelling leaves the caller's array untouched.
			// Setting Value raises ValueChanged, but the count already matches, so the handler
			// returns without doing anything.
			objRet = (ExpArray)ea.Clone();
			numCount.Value = objRet.Count;
			ShowList();
			if(objRet.Count>0) lstExp.SelectedIndex = 0;
		}
		public void SetSelect()
		{
			bSelect = true;
			numCount.Enabled = false;
			btnEdit.Visible = false;
		}
		public int SelectedIndex
		{
			get { return lstExp.SelectedIndex; }
		}
		//-----------------------------------
		private void ShowList()
		{
			// Clearing the items drops the selection, so it is saved first and restored only if it
			// still exists: with sel 4, shrinking from 5 to 3 entries leaves nothing selected.
			int sel = lstExp.SelectedIndex;
			lstExp.Items.Clear();
			for(int i=0;i<objRet.Count;i++) lstExp.Items.Add(i.ToString()+": "+objRet[i].ToDispString());
			if(sel>=0 && sel<objRet.Count) lstExp.SelectedIndex = sel;
		}
		private void numCount_ValueChanged(object sender, EventArgs e)
		{
			int n = (int)numCount.Value;
			if(n==objRet.Count) return;
			ExpArray ea = new ExpArray();
			// The new array reuses the existing entry objects for the indices it keeps; shrinking
			// from 5 to 3 keeps entries 0 to 2.
			for(int i=0;i<n;i++) ea[i] = objRet[i];
			objRet = ea;
			ShowList();
		}
		private void btnEdit_Click(object sender, EventArgs e)
		{
			int i = lstExp.SelectedIndex;
			// With no selection there is nothing to edit or pick.
			if(i<0) return;
			if(bSelect)
			{
				DialogResult = DialogResult.OK;
				return;
			}
			using(dlgPropExpression d = new dlgPropExpression())
			{
				d.LoadData(objRet[i].getCoreValue() as clsExpression);
				// Only OK replaces the entry's value and redraws the list; cancelling the inner
				// editor leaves the entry as it was.
				if(d.ShowDialog(this)==DialogResult.OK)
				{
					objRet[i].setProperty(d.objRet);
					ShowList();
				}
			}
		}
	}
}
