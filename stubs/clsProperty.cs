// Stand-in for the host's library (namespace EPControl): the host program cannot be had, so this is
// a plain working replacement of its property classes, with the members the plug-in uses.
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// A value the host edits and saves; subclasses hold their own kind of value.
	/// </summary>
	[Serializable]
	public class clsProperty : ISerializable, ICloneable
	{
		public object oValue = null;
		[NonSerialized]
		public object owner = null;
		public clsProperty()
		{
		}
		public object getValue()
		{
			return oValue;
		}
		public virtual object getCoreValue()
		{
			return oValue;
		}
		public virtual object getCoreValue(object key)
		{
			return getCoreValue();
		}
		public virtual bool setProperty(object v)
		{
			oValue = v;
			return true;
		}
		public virtual bool setProperty(object key, object v)
		{
			return setProperty(v);
		}
		public void setTypeAndValue(object v)
		{
			oValue = v;
		}
		public virtual string ToDispString()
		{
			return ToString(oValue);
		}
		public virtual bool IsMultipleValued()
		{
			return false;
		}
		//----------------------------------------
		public static string ToString(object v)
		{
			if(v==null) return "";
			return v.ToString();
		}
		public static double ToDouble(object v)
		{
			try
			{
				if(v==null || v==DBNull.Value) return 0;
				return Convert.ToDouble(v);
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// Makes the performer the owner of each of its properties.
		/// </summary>
		public static void AssignOwner(IPerformer performer)
		{
			IProperties ps = performer as IProperties;
			if(ps==null) return;
			int n = ps.Count;
			for(int i=0;i<n;i++)
			{
				clsPropertyDesc pd = ps.GetDescObject(i);
				if(pd!=null && pd.objProperty!=null) pd.objProperty.owner = performer;
			}
		}
		//----------------------------------------
		//serialization
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("v", oValue, typeof(object));
		}
		protected clsProperty(SerializationInfo info, StreamingContext context)
		{
			oValue = info.GetValue("v", typeof(object));
		}
		//----------------------------------------
		/// <summary>
		/// A copy whose value is cloned too where the value can be cloned.
		/// </summary>
		public clsProperty Clone2()
		{
			clsProperty p = (clsProperty)MemberwiseClone();
			ICloneable c = oValue as ICloneable;
			if(c!=null) p.oValue = c.Clone();
			return p;
		}
		public object Clone()
		{
			return Clone2();
		}
	}
	//=====================================
	/// <summary>
	/// Describes one property of a performer for the host's property grid and holds it in objProperty.
	/// </summary>
	public class clsPropertyDesc : ICloneable
	{
		public const int Attr_Name = 1;
		public clsProperty objProperty = null;
		public int nIndex = 0;
		public bool bReadOnly = false;
		public bool bRuntimeReadOnly = false;
		public int nAttributes = 0;
		public clsPropertyDesc()
		{
			clsInit();
		}
		/// <summary>
		/// The sample gives the starting value where the property has none of its own.
		/// </summary>
		public clsPropertyDesc(int idx, bool common, object sample)
		{
			nIndex = idx;
			clsInit();
			if(objProperty.getValue()==null) objProperty.setTypeAndValue(sample);
		}
		protected virtual void clsInit()
		{
			objProperty = new clsProperty();
		}
		public virtual bool allowInPlaceEditing()
		{
			return true;
		}
		public virtual bool useSelectionDialog()
		{
			return false;
		}
		public virtual bool showSelectionDialog(Form frmOwner, ref object retValue)
		{
			return false;
		}
		public void SetOwner(object o)
		{
			if(objProperty!=null) objProperty.owner = o;
		}
		public clsPropertyDesc Clone2()
		{
			clsPropertyDesc d = (clsPropertyDesc)MemberwiseClone();
			if(objProperty!=null) d.objProperty = objProperty.Clone2();
			return d;
		}
		public object Clone()
		{
			return Clone2();
		}
	}
	//=====================================
	/// <summary>
	/// Points at one property of a performer: its index and, for a multiple-valued one, the key.
	/// </summary>
	[Serializable]
	public class clsPerformerProp
	{
		public IProperties objPerformer;
		public int PropertyID;
		public object AdditionalID;
		public clsPerformerProp(IProperties performer, int id, object additionalID)
		{
			objPerformer = performer;
			PropertyID = id;
			AdditionalID = additionalID;
		}
	}
	/// <summary>
	/// A property whose value is a clsPerformerProp: an action's target in another performer.
	/// </summary>
	[Serializable]
	public class clsPropPerformerProp : clsProperty
	{
		public clsPropPerformerProp()
		{
		}
		protected clsPropPerformerProp(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		/// <summary>
		/// Sets the property this one points at.
		/// </summary>
		public void SetOwnerProperty(object v)
		{
			clsPerformerProp pp = oValue as clsPerformerProp;
			if(pp!=null && pp.objPerformer!=null) pp.objPerformer.setProperty(pp.PropertyID, pp.AdditionalID, v);
		}
	}
}
