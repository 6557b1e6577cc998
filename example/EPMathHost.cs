// The example plays the host's part: it creates the performer as the host does and runs every action.
// Usage: EPMathHost.exe FORMULA [NAME=VALUE ...] [--array "EXP;EXP;..."] [--dialogs]
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using EPControl;
using EPMath;

namespace EPMathHost
{
	public class Program
	{
		/// <summary>
		/// Windows Forms dialogs need a single-threaded apartment, and --dialogs opens the
		/// performer's selection dialogs from this thread.
		/// </summary>
		[STAThread]
		public static int Main(string[] args)
		{
			// The formula is the only required argument; without it the usage line is printed and
			// the exit code is 1.
			if(args.Length==0)
			{
				Console.WriteLine("usage: EPMathHost.exe FORMULA [NAME=VALUE ...] [--array \"EXP;EXP;...\"] [--dialogs]");
				return 1;
			}
			// The flag may appear anywhere after the formula; the NAME=VALUE loop below skips it
			// because it contains no '='.
			bool bDialogs = Array.IndexOf(args, "--dialogs")>=0;
			clsEPMathPerformer pfm = NewPerformer("Math1");
			IPerformer p = pfm;
			IProperties props = pfm;
			Iepid id = pfm;
			Console.WriteLine("Type: " + id.StaticTypeName + ", category: " + id.StaticCategory + ", description: " + id.StaticDescription);
			// The actions below pick methods by position: 0 sets the expression, 1 sets a
			// parameter, 2 evaluates and 3 sets a property.
			for(int i=0;i<p.getMethodCount();i++)
			{
				clsMethod m = p.getMethod(i);
				Console.WriteLine("Method " + i + ": " + m.sName + " (" + m.sDesc + "), " + m.ParamCount + " parameter(s)");
			}
			// Set Math Expression, then Set Math Params for each NAME=VALUE
			clsAction act = new clsAction(p.getMethod(0));
			// args[0] is parsed before it reaches the performer, so the action's first parameter
			// holds an expression object rather than text.
			act.methodParams[0].setProperty(clsExpressionParser.Parse(args[0]));
			p.DO(act, null, new EPSTDEventArgs());
			bool bReload = false;
			// The change is announced after the action, in the same order the tests use after
			// setProperty; bReload is passed by reference and its value is never read here.
			props.OnPropertyChange(clsEPMathPerformer.ID_Formula, null, ref bReload);
			Console.WriteLine("Formula: " + props.getProperty(clsEPMathPerformer.ID_Formula, null));
			string sArray = null;
			for(int i=1;i<args.Length;i++)
			{
				// --array takes the next argument and moves i onto it, so that text then goes
				// through the same '=' test below.
				if(args[i]=="--array" && i+1<args.Length) sArray = args[++i];
				int k = args[i].IndexOf('=');
				// A k of 0 or less means there is no '=' or the name is empty, and the argument is
				// skipped; for "x=2.5", k is 1, the name is "x" and the value is 2.5.
				if(k<=0) continue;
				act = new clsAction(p.getMethod(1));
				act.methodParams[0].setProperty(args[i].Substring(0, k));
				// The invariant culture makes "2.5" parse the same on every locale; text that is
				// not a number makes double.Parse throw and ends the program.
				act.methodParams[1].setProperty(double.Parse(args[i].Substring(k+1), CultureInfo.InvariantCulture));
				p.DO(act, null, new EPSTDEventArgs());
			}
			if(bDialogs)
			{
				object o = null;
				// The change is announced only when the dialog reports true; o is passed in as
				// null and its returned value is not read.
				if(props[clsEPMathPerformer.ID_Formula].showSelectionDialog(null, ref o))
					props.OnPropertyChange(clsEPMathPerformer.ID_Formula, null, ref bReload);
			}
			Console.WriteLine("Result = " + props[clsEPMathPerformer.ID_Result].objProperty.getCoreValue());
			// Evaluate into a run-data variable, and into the run data of a second performer
			act = new clsAction(p.getMethod(2));
			// The slot is replaced by a plain property holding a name, so Evaluate stores the
			// result in this performer's own run data under "result".
			act.methodParams[0] = new clsProperty();
			act.methodParams[0].setProperty("result");
			p.DO(act, null, new EPSTDEventArgs());
			Console.WriteLine("Evaluate into run data 'result': " + p.getRunData("result"));
			clsEPMathPerformer target = NewPerformer("Math2");
			act = new clsAction(p.getMethod(2));
			// A performer property pointing at Math2's run-data entry "x" sends the result to the
			// other performer instead.
			act.methodParams[0].setProperty(new clsPerformerProp(target, clsEPMathPerformer.ID_RunData, "x"));
			p.DO(act, null, new EPSTDEventArgs());
			Console.WriteLine("Evaluate into Math2's run data 'x': " + ((IPerformer)target).getRunData("x"));
			// Set property: Math2's Formula, then its run data 'x'
			act = new clsAction(((IPerformer)target).getMethod(3));
			act.methodParams[0].setProperty(new clsPerformerProp(target, clsEPMathPerformer.ID_Formula, null));
			// The value slot must hold an expression property when the target is the formula;
			// after this, Math2 computes x*2 from the x written just above, which is twice Math1's
			// result.
			act.methodParams[1] = new clsPropExpression();
			act.methodParams[1].setProperty(clsExpressionParser.Parse("x*2"));
			((IPerformer)target).DO(act, null, new EPSTDEventArgs());
			Console.WriteLine("Set property Math2.Formula = x*2: Math2.Result = " + ((IProperties)target)[clsEPMathPerformer.ID_Result].objProperty.getCoreValue());
			act.methodParams[0].setProperty(new clsPerformerProp(target, clsEPMathPerformer.ID_RunData, "x"));
			// For a run-data target the value slot goes back to a plain number; with x = 5,
			// Math2's result becomes 10.
			act.methodParams[1] = new clsProperty();
			act.methodParams[1].setProperty(5.0);
			((IPerformer)target).DO(act, null, new EPSTDEventArgs());
			Console.WriteLine("Set property Math2.RunData[x] = 5: Math2.Result = " + ((IProperties)target)[clsEPMathPerformer.ID_Result].objProperty.getCoreValue());
			// The expression array, as the host stores what its editor returns
			if(sArray!=null)
			{
				ExpArray ea = new ExpArray();
				// Each ';'-separated piece becomes the expression at the matching index, so
				// "a+b;a*b" gives two entries.
				string[] exps = sArray.Split(';');
				for(int i=0;i<exps.Length;i++)
				{
					ea[i] = new clsPropExpression();
					ea[i].setProperty(clsExpressionParser.Parse(exps[i]));
				}
				props[clsEPMathPerformer.ID_FormArray].objProperty.setProperty(ea);
				// As in the tests, announcing the array change is what adds the array's variables
				// to run data and updates the count.
				props.OnPropertyChange(clsEPMathPerformer.ID_FormArray, null, ref bReload);
			}
			if(bDialogs)
			{
				object o = null;
				if(props[clsEPMathPerformer.ID_FormArray].showSelectionDialog(null, ref o))
					props.OnPropertyChange(clsEPMathPerformer.ID_FormArray, null, ref bReload);
				IPropertyIndexer results = (IPropertyIndexer)props[clsEPMathPerformer.ID_Results].objProperty;
				// 0 is the index passed in; with nothing to pick it comes back unchanged, as the
				// empty-array test shows.
				Console.WriteLine("Picked expression: " + results.SelectIndex(null, 0));
			}
			PrintProperties(pfm);
			// Save and load, as the host does when a project is reopened
			string file = Path.Combine(Path.GetTempPath(), "EPMathHost.bin");
			BinaryFormatter bf = new BinaryFormatter();
			using(FileStream fs = File.Create(file)) bf.Serialize(fs, pfm);
			clsEPMathPerformer loaded;
			using(FileStream fs = File.OpenRead(file)) loaded = (clsEPMathPerformer)bf.Deserialize(fs);
			((IPerformer)loaded).OnDeserialize();
			Console.WriteLine("Saved to " + file + " and loaded:");
			PrintProperties(loaded);
			return 0;
		}
		//-----------------------------------
		static clsEPMathPerformer NewPerformer(string name)
		{
			clsEPMathPerformer pfm = new clsEPMathPerformer();
			// Both this host and the tests make this call right after construction and before any
			// property is touched.
			clsProperty.AssignOwner(pfm);
			((Iepid)pfm).InstanceName = name;
			return pfm;
		}
		static void PrintProperties(IProperties props)
		{
			// Count includes one property per formula variable, so it grows when the formula
			// changes.
			for(int i=0;i<props.Count;i++)
			{
				Console.WriteLine("  " + i + " " + props.GetPropertyName(i) + " = " + props[i].objProperty.ToDispString());
			}
			// One Results line is printed for each expression in the array, so the Results indices
			// match the array indices.
			int n = PropExpArray.ToExpArray(props[clsEPMathPerformer.ID_FormArray].objProperty.getCoreValue()).Count;
			for(int i=0;i<n;i++)
			{
				Console.WriteLine("  Results[" + i + "] = " + props.getProperty(clsEPMathPerformer.ID_Results, i));
			}
		}
	}
}
