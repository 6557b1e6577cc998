// Stand-in for the host's library (namespace EPControl): the host program cannot be had, so this is
// a plain working replacement of its globals, UI strings, methods and actions.
using System;
using System.Collections;

namespace EPControl
{
	/// <summary>
	/// A table of UI strings: an id and the default texts.
	/// </summary>
	public class clsUIMessages : IUIText
	{
		public string sID;
		public ArrayList Texts;
		public clsUIMessages(string id, ArrayList defaults)
		{
			sID = id;
			Texts = defaults;
		}
	}
	/// <summary>
	/// Gives the text of a UI string; this stand-in has the default language only.
	/// </summary>
	public class clsUIText
	{
		public string GetText(clsUIMessages msgs, ushort index)
		{
			if(msgs==null || msgs.Texts==null || index>=msgs.Texts.Count) return "";
			return clsProperty.ToString(msgs.Texts[index]);
		}
	}
	public class clsAppGlobals
	{
		public static clsUIText objUIText = new clsUIText();
		/// <summary>
		/// True while the host runs the project, false while it is designed.
		/// </summary>
		public static bool RunMode = false;
		public static void NotifyException(object sender, Exception err)
		{
			Console.Error.WriteLine(clsProperty.ToString(sender) + ": " + err.Message);
		}
	}
	/// <summary>
	/// The host's names of its categories of controls and performers.
	/// </summary>
	public class ep
	{
		public static clsUIMessages objCtrlTypes = new clsUIMessages("MSGS_CTRL_TYPES", new ArrayList(new string[] { "Controls", "Containers", "Data", "Files", "Communication", "System", "Performers" }));
	}
	//=====================================
	/// <summary>
	/// An action a performer offers, with the descriptions of its parameters.
	/// </summary>
	public class clsMethod
	{
		public int nMethodID;
		public object owner = null;
		public string sName = "";
		public string sDesc = "";
		private clsPropertyDesc[] paramTypes;
		public clsMethod(int id, params clsPropertyDesc[] parameters)
		{
			nMethodID = id;
			paramTypes = parameters;
		}
		public int ParamCount { get { return paramTypes.Length; } }
		public clsPropertyDesc getParameterType(int i)
		{
			if(i<0 || i>=paramTypes.Length) return null;
			return paramTypes[i];
		}
		public void SetDescription(string name, string desc)
		{
			sName = name;
			sDesc = desc;
		}
	}
	/// <summary>
	/// One use of a method, with its own copy of each parameter's property to hold its value.
	/// </summary>
	public class clsAction
	{
		public int nMethodID;
		public clsProperty[] methodParams;
		public clsAction(clsMethod m)
		{
			nMethodID = m.nMethodID;
			methodParams = new clsProperty[m.ParamCount];
			for(int i=0;i<m.ParamCount;i++) methodParams[i] = m.getParameterType(i).objProperty.Clone2();
		}
	}
	public class EPSTDEventArgs : EventArgs
	{
	}
}
