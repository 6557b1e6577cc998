/*
 * Drives the math performer through the interfaces a host uses and checks what each action and
 * property does. NewPerformer repeats the host's setup steps. SetFormula sets the formula and then
 * announces the change, which rebuilds the list of variable properties. Action builds a method
 * call from positional values and runs it. Array builds an expression array from text. Together
 * the tests cover discovery, the property list, the expression editor, every action, the
 * expression array, picking, saving and loading, and reading a differently versioned stream.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using EPControl;
using EPMath;
using Xunit;

namespace EPMathFun.Tests
{
	/// <summary>
	/// The actions and properties, through the performer's interfaces as the host calls them.
	/// </summary>
	public class PerformerTests
	{
		/// <summary>
		/// These are short aliases for the property IDs the tests use most.
		/// </summary>
		const int F = clsEPMathPerformer.ID_Formula, RD = clsEPMathPerformer.ID_RunData, FA = clsEPMathPerformer.ID_FormArray, RS = clsEPMathPerformer.ID_Results;

		static clsEPMathPerformer NewPerformer()
		{
			clsEPMathPerformer pfm = new clsEPMathPerformer();
			clsProperty.AssignOwner(pfm);
			((Iepid)pfm).InstanceName = "Math1";
			return pfm;
		}
		static void SetFormula(IProperties p, string text)
		{
			bool bReload = false;
			p.setProperty(F, null, clsExpressionParser.Parse(text));
			// Without this call the variable properties are not added;
			// ThePropertyListFollowsTheFormula depends on it for its count of 9.
			p.OnPropertyChange(F, null, ref bReload);
		}
		static double Result(IProperties p)
		{
			return (double)p[clsEPMathPerformer.ID_Result].objProperty.getCoreValue();
		}
		static clsAction Action(IPerformer p, int method, params object[] values)
		{
			clsAction a = new clsAction(p.getMethod(method));
			for(int i=0;i<values.Length;i++)
			{
				// A clsProperty argument replaces the parameter slot itself, so a caller can pass
				// another property kind; any other value is stored in the slot the method created.
				if(values[i] is clsProperty) a.methodParams[i] = (clsProperty)values[i];
				else a.methodParams[i].setProperty(values[i]);
			}
			p.DO(a, null, new EPSTDEventArgs());
			return a;
		}
		static ExpArray Array(params string[] texts)
		{
			ExpArray ea = new ExpArray();
			for(int i=0;i<texts.Length;i++)
			{
				ea[i] = new clsPropExpression();
				ea[i].setProperty(clsExpressionParser.Parse(texts[i]));
			}
			return ea;
		}

		[Fact]
		public void TheHostDiscoversThePerformer()
		{
			clsEPMathPerformer pfm = NewPerformer();
			Iepid id = pfm;
			Assert.Equal("EP MathFun", id.StaticTypeName);
			Assert.Equal(ep.objCtrlTypes.Texts[6], id.StaticCategory);
			Assert.Equal("Math1", id.InstanceName);
			Assert.NotNull(id.ImageIcon);
			Assert.Equal(6, pfm.GetUITexts().Length);
			IPerformer p = pfm;
			Assert.Equal(4, p.getMethodCount());
			string[] names = { "Set Math Expression", "Set Math Params", "Evaluate", "Set property" };
			for(int i=0;i<4;i++)
			{
				clsMethod m = p.getMethod(i);
				Assert.Equal(names[i], m.sName);
				// Every method must report the performer that created it as its owner.
				Assert.Same(pfm, m.owner);
			}
			Assert.IsType<clsPropExpressionDesc>(p.getMethod(0).getParameterType(0));
			PropVariableNameDesc name = (PropVariableNameDesc)p.getMethod(1).getParameterType(0);
			// The identity check shows that the name parameter offers the performer's own run-data
			// property as its selector.
			Assert.Same(((IProperties)pfm)[RD].objProperty, name.selector);
			// An index past the last method returns null rather than throwing.
			Assert.Null(p.getMethod(4));
		}

		[Fact]
		public void ThePropertyListFollowsTheFormula()
		{
			IProperties p = NewPerformer();
			Assert.Equal(clsEPMathPerformer.ID_StaticCount, p.Count);
			Assert.Equal("Math expression", p.GetPropertyName(F));
			Assert.Equal("math expression", p.GetPropertyDesc(F));
			SetFormula(p, "x*y+1");
			// "x*y+1" adds one property per variable: x at index 7 and y at index 8.
			Assert.Equal(9, p.Count);
			Assert.Equal("x", p.GetPropertyName(7));
			Assert.Equal("y", p.GetPropertyName(8));
			Assert.Equal("Parameter 1 for the math expression", p.GetPropertyDesc(8));
			Assert.NotNull(p[8]);
			Assert.Null(p[9]);
			p.setProperty(RD, "x", 2.0);
			p.setProperty(RD, "y", 3.0);
			Assert.Equal(7, Result(p));
			// Property 8 is y, so with x = 2 the result becomes 2*10+1 = 21.
			p.setProperty(8, null, 10.0);
			Assert.Equal(21, Result(p));
			Assert.Equal(10.0, p.getProperty(8, null));
		}

		[Fact]
		public void TheEditorParsesTheTextAndListsItsVariables()
		{
			dlgPropExpression d = new dlgPropExpression();
			d.LoadData(clsExpressionParser.Parse("a"));
			// Showing the dialog without blocking lets the test type into it and press OK while it
			// is open.
			d.Show();
			TextBox t = null;
			ListBox l = null;
			foreach(Control c in d.Controls)
			{
				if(c is TextBox) t = (TextBox)c;
				if(c is ListBox) l = (ListBox)c;
			}
			t.Text = "a*(b+1)";
			// Changing the text alone updates the variable list, before OK is pressed.
			Assert.Equal(new object[] { "a", "b" }, new System.Collections.ArrayList(l.Items).ToArray());
			((Button)d.AcceptButton).PerformClick();
			Assert.Equal(DialogResult.OK, d.DialogResult);
			Assert.Equal("+(a*(+(b)+(1)))", d.objRet.ToString());
			d.Close();
		}

		[Fact]
		public void SetMathExpressionAndSetMathParams()
		{
			clsEPMathPerformer pfm = NewPerformer();
			IPerformer p = pfm;
			Action(p, 0, clsExpressionParser.Parse("a*b-c"));
			Action(p, 1, "a", 6.0);
			Action(p, 1, "b", 7.0);
			Action(p, 1, "c", 2.0);
			// "w" is not in the formula, so the result stays 6*7-2 = 40.
			Action(p, 1, "w", 100.0);
			Assert.Equal(6.0, p.getRunData("a"));
			Assert.Equal(40, Result(pfm));
		}

		[Fact]
		public void EvaluateIntoRunDataAndIntoAnotherPerformer()
		{
			clsEPMathPerformer pfm = NewPerformer();
			IPerformer p = pfm;
			SetFormula(pfm, "a/4");
			p.setRunData("a", 10.0);
			clsProperty name = new clsProperty();
			name.setProperty("r");
			// A plain named property sends the result to this performer's run data: 10/4 = 2.5.
			Action(p, 2, name);
			Assert.Equal(2.5, p.getRunData("r"));
			clsEPMathPerformer target = NewPerformer();
			SetFormula(target, "x+y");
			// Property 8 of the target is y; after x also receives 2.5, the target's x+y gives 5.
			Action(p, 2, new clsPerformerProp(target, 8, null));
			Assert.Equal(2.5, ((IProperties)target).getProperty(8, null));
			Action(p, 2, new clsPerformerProp(target, RD, "x"));
			Assert.Equal(2.5, ((IPerformer)target).getRunData("x"));
			Assert.Equal(5, Result(target));
		}

		[Fact]
		public void SetPropertyOfFormulaRunDataAndOthers()
		{
			clsEPMathPerformer pfm = NewPerformer();
			IPerformer p = pfm;
			clsPropExpression f = new clsPropExpression();
			f.setProperty(clsExpressionParser.Parse("k*2"));
			// The formula target needs an expression property as its value; with k = 4, k*2 gives
			// 8.
			Action(p, 3, new clsPerformerProp(pfm, F, null), f);
			Action(p, 3, new clsPerformerProp(pfm, RD, "k"), 4.0);
			Assert.Equal(8, Result(pfm));
			Action(p, 3, new clsPerformerProp(pfm, clsEPMathPerformer.ID_Name, null), "Renamed");
			Assert.Equal("Renamed", ((Iepid)pfm).InstanceName);
		}

		[Fact]
		public void TheExpressionArrayAddsRunDataAndEvaluatesResults()
		{
			IProperties p = NewPerformer();
			p.setProperty(RD, "a", 3.0);
			dlgPropExpArray d = new dlgPropExpArray();
			// The dialog is never shown here; its LoadData only supplies a clone of the array.
			d.LoadData(Array("a+b", "a*b", "2*a-1"));
			p[FA].objProperty.setProperty(d.objRet);
			bool bReload = false;
			p.OnPropertyChange(FA, null, ref bReload);
			// The array change keeps an existing run-data value and adds a missing variable as 0.
			Assert.Equal(3.0, p.getProperty(RD, "a"));
			Assert.Equal(0.0, p.getProperty(RD, "b"));
			Assert.Equal(3, p[clsEPMathPerformer.ID_Count].objProperty.getCoreValue());
			p.setProperty(RD, "b", 4.0);
			// With a = 3 and b = 4 the results are 7, 12 and 5; an index past the three entries
			// reads 0.
			Assert.Equal(7.0, p.getProperty(RS, 0));
			Assert.Equal(12.0, p.getProperty(RS, 1));
			Assert.Equal(5.0, p[RS].objProperty.getCoreValue(2));
			Assert.Equal(0.0, p.getProperty(RS, 3));
		}

		[Fact]
		public void PickingFromAnEmptyArrayKeepsTheIndex()
		{
			clsEPMathPerformer pfm = NewPerformer();
			int index = 2;
			// With an empty array the selection fails and the index passed in is left as it was.
			Assert.False(pfm.MakeSelection(null, ref index));
			Assert.Equal(2, index);
			IPropertyIndexer results = (IPropertyIndexer)((IProperties)pfm)[RS].objProperty;
			Assert.Equal(2, results.SelectIndex(null, 2));
		}

		static clsEPMathPerformer SaveAndLoad(clsEPMathPerformer pfm)
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			bf.Serialize(ms, pfm);
			// The stream must be rewound before reading back what was just written.
			ms.Position = 0;
			clsEPMathPerformer loaded = (clsEPMathPerformer)bf.Deserialize(ms);
			((IPerformer)loaded).OnDeserialize();
			return loaded;
		}

		[Fact]
		public void SaveAndLoad_KeepsEverything()
		{
			clsEPMathPerformer pfm = NewPerformer();
			IProperties p = pfm;
			((Iepid)pfm).ID = 42;
			// With a = 3, c = 8 and property 8 (b) = 5, the formula gives 3*5+8/4 = 17; after a =
			// 1 it gives 1*5+8/2 = 9.
			SetFormula(p, "a*b+c/(a+1)");
			p.setProperty(RD, "a", 3.0);
			p.setProperty(RD, "c", 8.0);
			p.setProperty(8, null, 5.0);
			p[FA].objProperty.setProperty(Array("a+2", "c*c"));
			IProperties q = SaveAndLoad(pfm);
			Assert.Equal("Math1", ((Iepid)q).InstanceName);
			Assert.Equal(42, ((Iepid)q).ID);
			Assert.Equal(p.getProperty(F, null).ToString(), q.getProperty(F, null).ToString());
			Assert.Equal(5.0, q.getProperty(8, null));
			Assert.Equal(17, Result(q));
			q.setProperty(RD, "a", 1.0);
			Assert.Equal(9, Result(q));
			// The array is set without announcing the change, yet after loading Results has two
			// entries: a+2 = 3 and c*c = 64.
			Assert.Equal(2, PropNumberArray.ToNumberArray(q[RS].objProperty.getValue()).Count);
			Assert.Equal(3.0, q.getProperty(RS, 0));
			Assert.Equal(64.0, q.getProperty(RS, 1));
		}

		[Fact]
		public void LoadingAnotherVersionKeepsTheDefaults()
		{
			SerializationInfo info = new SerializationInfo(typeof(clsEPMathPerformer), new FormatterConverter());
			info.AddValue("VER", (short)2);
			info.AddValue("ID", 42);
			info.AddValue("Name", "Other");
			// The serialization constructor is not public, so it is reached through reflection
			// with a hand-built info that carries version 2.
			object o = Activator.CreateInstance(typeof(clsEPMathPerformer), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { info, new StreamingContext() }, null);
			Iepid id = (Iepid)o;
			// None of the stored values are applied: the ID stays 0, the name is empty and only
			// the static properties exist.
			Assert.Equal(0, id.ID);
			Assert.Equal("", id.InstanceName);
			Assert.Equal(clsEPMathPerformer.ID_StaticCount, ((IProperties)o).Count);
		}
	}
}
