// Stand-in for the host's library (namespace EPControl): the host program cannot be had, so these
// are the interfaces the plug-in implements, with the members it uses, and no more.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// A performer the host designs and runs.
	/// </summary>
	public interface IPerformer
	{
		IEPUIDesigner GroupOwner { get; set; }
		short Version { get; }
		int ParentID { get; set; }
		void OnRebindData();
		void OnLanguageChange();
		void setDefault();
		void OnModeChange(bool bRun);
		void OnDeserialize();
		void OnClosing();
		void setRunData(string dataName, object data);
		object getRunData(string dataName);
		int getMethodCount();
		clsMethod getMethod(int index);
		void OnSetMethodParameter(clsMethod Method);
		DialogResult SetActionParameters(clsMethod Method, clsAction objAct);
		void DO(clsAction objAction, object sender, EPSTDEventArgs e);
		int getEventCount();
		IEvent getEventByIndex(int Index);
		IEvent getEventByID(int eventID);
		string getEventNameByID(int index);
		string getEventDescByID(int index);
		string DistributionFiles();
	}
	/// <summary>
	/// Identifies a performer type and instance to the host.
	/// </summary>
	public interface Iepid
	{
		string StaticTypeName { get; set; }
		string StaticParentCategory { get; }
		string StaticCategory { get; }
		string StaticDescription { get; set; }
		Image ImageIcon { get; set; }
		string InstanceName { get; set; }
		int ID { get; set; }
	}
	/// <summary>
	/// The property list the host's property grid edits.
	/// </summary>
	public interface IProperties
	{
		int Count { get; }
		string GetPropertyName(int index);
		string GetPropertyDesc(int index);
		clsPropertyDesc GetDescObject(int index);
		clsPropertyDesc this[int index] { get; }
		void OnPropertyChange(int index, object rawData, ref bool bReload);
		bool Changed { get; set; }
		void setProperty(int index, object key, object oV);
		object getProperty(int index, object key);
	}
	public interface IUIResource
	{
		IUIText[] GetUITexts();
	}
	/// <summary>
	/// A table of UI strings the host can translate.
	/// </summary>
	public interface IUIText
	{
	}
	public interface IEPUIDesigner
	{
	}
	public interface IEvent
	{
	}
	/// <summary>
	/// A multiple-valued property whose values the host picks by an index or key.
	/// </summary>
	public interface IPropertyIndexer
	{
		string IndexerName { get; }
		bool TypeInEdit { get; }
		object SelectIndex(Form caller, object indexer);
		Hashtable ValueCollection { get; }
		Boolean AsProperty { get; }
	}
}
