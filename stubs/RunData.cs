// Stand-in for the host's library (namespace EPControl): the host program cannot be had, so this is
// a plain working replacement of its run data, the named values a performer keeps while it runs.
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// One named value.
	/// </summary>
	[Serializable]
	public class clsRunData
	{
		public string sDataName = "";
		public object oData = null;
	}
	//=====================================
	/// <summary>
	/// Named values, kept as an ArrayList of clsRunData in oValue.
	/// </summary>
	[Serializable]
	public class clsPropRunData : clsProperty, IPropertyIndexer
	{
		public clsPropRunData()
		{
			oValue = new ArrayList();
		}
		protected clsPropRunData(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		private ArrayList Items
		{
			get
			{
				ArrayList a = oValue as ArrayList;
				if(a==null)
				{
					a = new ArrayList();
					oValue = a;
				}
				return a;
			}
		}
		/// <summary>
		/// The entry of that name, or null when there is none.
		/// </summary>
		public clsRunData GetDataByName(string name)
		{
			foreach(clsRunData d in Items)
			{
				if(d.sDataName==name) return d;
			}
			return null;
		}
		public void SetRunData(string name, object v)
		{
			clsRunData d = GetDataByName(name);
			if(d==null)
			{
				d = new clsRunData();
				d.sDataName = name;
				Items.Add(d);
			}
			d.oData = v;
		}
		public object GetRunData(string name)
		{
			clsRunData d = GetDataByName(name);
			if(d==null) return null;
			return d.oData;
		}
		public override object getCoreValue(object key)
		{
			return GetRunData(ToString(key));
		}
		public override bool setProperty(object key, object v)
		{
			SetRunData(ToString(key), v);
			return true;
		}
		public override bool IsMultipleValued()
		{
			return true;
		}
		/// <summary>
		/// Example: "a=3; b=4".
		/// </summary>
		public override string ToDispString()
		{
			string s = "";
			foreach(clsRunData d in Items) s += ((s.Length>0)?"; ":"") + d.sDataName + "=" + ToString(d.oData);
			return s;
		}
		#region IPropertyIndexer
		public string IndexerName { get { return "Run data"; } }
		public bool TypeInEdit { get { return true; } }
		public object SelectIndex(Form caller, object indexer)
		{
			return indexer;
		}
		public Hashtable ValueCollection
		{
			get
			{
				Hashtable h = new Hashtable();
				foreach(clsRunData d in Items) h[d.sDataName] = d.oData;
				return h;
			}
		}
		public Boolean AsProperty { get { return true; } }
		#endregion
	}
	public class clsPropRunDataDesc : clsPropertyDesc
	{
		public clsPropRunDataDesc(int idx, bool common, object sample) : base(idx, common, sample)
		{
		}
		protected override void clsInit()
		{
			objProperty = new clsPropRunData();
		}
	}
	//=====================================
	/// <summary>
	/// One clsRunData: getValue() gives it, getCoreValue() its value, null while unset.
	/// </summary>
	[Serializable]
	public class clsPropRunData1 : clsProperty
	{
		public clsPropRunData1()
		{
			oValue = new clsRunData();
		}
		protected clsPropRunData1(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		public override object getCoreValue()
		{
			clsRunData d = oValue as clsRunData;
			if(d==null) return null;
			return d.oData;
		}
		public override string ToDispString()
		{
			return ToString(getCoreValue());
		}
		public override bool setProperty(object v)
		{
			clsRunData d = oValue as clsRunData;
			if(d==null)
			{
				d = new clsRunData();
				oValue = d;
			}
			d.oData = v;
			return true;
		}
	}
	public class clsPropRunData1Desc : clsPropertyDesc
	{
		public clsPropRunData1Desc(int idx, bool common, object sample) : base(idx, common, sample)
		{
		}
		protected override void clsInit()
		{
			objProperty = new clsPropRunData1();
		}
	}
	//=====================================
	/// <summary>
	/// A variable name; the selector offers the names to pick from.
	/// </summary>
	public class PropVariableNameDesc : clsPropertyDesc
	{
		public IPropertyIndexer selector = null;
		public PropVariableNameDesc(int idx, bool common, object sample) : base(idx, common, sample)
		{
		}
	}
}
