using System;
using System.Drawing;
using System.Windows.Forms;
using EPControl;
namespace EPMath
{
	/// <summary>
	/// The expression editor: the user types the expression and sees its variables. On OK the
	/// text is parsed into objRet; text that does not parse shows a message and the editor stays.
	/// </summary>
	public class dlgPropExpression : Form
	{
		public clsExpression objRet = null;
		private TextBox txtExp = new TextBox();
		private ListBox lstVars = new ListBox();
		//-----------------------------------
		public dlgPropExpression()
		{
			Text = GetText(7);
			ClientSize = new Size(380, 240);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			AddLabel(this, GetText(0), 8, 8, 364);
			AddLabel(this, GetText(5), 8, 34, 80);
			txtExp.SetBounds(90, 32, 282, 20);
			txtExp.TextChanged += new EventHandler(txtExp_TextChanged);
			AddLabel(this, GetText(6), 8, 62, 364);
			lstVars.SetBounds(8, 82, 364, 110);
			Controls.Add(txtExp);
			Controls.Add(lstVars);
			Button btnOK = AddButtons(this, 380, 240);
			btnOK.Click += new EventHandler(btnOK_Click);
		}
		//-----------------------------------
		public static string GetText(ushort n)
		{
			return clsAppGlobals.objUIText.GetText(clsEPMathPerformer.objUIdlgPropMath, n);
		}
		public static void AddLabel(Form f, string s, int x, int y, int w)
		{
			Label l = new Label();
			l.Text = s;
			l.SetBounds(x, y, w, 20);
			f.Controls.Add(l);
		}
		/// <summary>
		/// Adds OK and Cancel at the bottom right; OK closes the dialog only where its click
		/// handler sets DialogResult.
		/// </summary>
		public static Button AddButtons(Form f, int w, int h)
		{
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.SetBounds(w-168, h-36, 76, 26);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(w-84, h-36, 76, 26);
			f.Controls.Add(btnOK);
			f.Controls.Add(btnCancel);
			f.AcceptButton = btnOK;
			f.CancelButton = btnCancel;
			return btnOK;
		}
		//-----------------------------------
		public void LoadData(clsExpression e)
		{
			txtExp.Text = clsProperty.ToString(e);
			txtExp_TextChanged(this, EventArgs.Empty);
		}
		private void txtExp_TextChanged(object sender, EventArgs e)
		{
			try
			{
				clsExpression exp = clsExpressionParser.Parse(txtExp.Text);
				lstVars.Items.Clear();
				if(exp.variables!=null)
				{
					for(int i=0;i<exp.variables.Length;i++) lstVars.Items.Add(exp.variables[i].sName);
				}
			}
			catch(FormatException)
			{
				// The list keeps the variables of the last text that parsed.
			}
		}
		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				objRet = clsExpressionParser.Parse(txtExp.Text);
				DialogResult = DialogResult.OK;
			}
			catch(FormatException err)
			{
				MessageBox.Show(this, err.Message, Text);
			}
		}
	}
}
