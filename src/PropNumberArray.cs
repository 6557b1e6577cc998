/*
 * Keeps an indexable list of doubles as a property value, with index selection and a value listing
 * for the property framework. NumberArray grows on out-of-range writes, reads 0 outside its range,
 * and serializes as a count plus one double per element. PropNumberArray stores a NumberArray in
 * oValue and converts keys to indices. Before each read it calls evaluate with that index on an
 * owner that is a clsEPMathPerformer. Index selection is handed to an owner that implements
 * SelectIndex.
 */
using System;
using System.Collections;
using EPControl;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPMath
{
	public interface SelectIndex{
		bool MakeSelection(Form caller, ref int index);
	}
	/// <summary>
	/// Array of numbers
	/// </summary>
	[Serializable]
	public class NumberArray : ISerializable,ICloneable
	{
		protected double[] values = null;
		public NumberArray()
		{
		}
		public NumberArray(double[] vs)
		{
			values = vs;
		}
		public void Clear(){
			values = null;
		}
		public int Count{
			get{
				if(values!=null) return values.Length;
				else return 0;
			}
		}
		public double this[int index]{
			get{
				if(index>=0&&index<Count)
					return values[index];
				else
					return 0;
			}
			set{
				if(index<0||index>=Count){
					if(values==null){
						values = new double[index+1];
						for(int i = 0;i<index;i++)
							values[i] = 0;
					} else {
						int oldN = values.Length;
						// Example: with three values and index 5, the new array has length 6. It
						// holds the three old values, zeros at 3 and 4, and the new value at 5.
						double[] newarr = new double[index+1];
						for(int j = 0;j<oldN;j++)
							newarr[j] = values[j];
						for(int j = oldN;j<index;j++)
							newarr[j] = 0;
						values = newarr;
					}
				}
				values[index] = value;
			}
		}
		#region display
		public override string ToString()
		{
			return Count.ToString();
		}
		#endregion
		#region serialization
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			int N = Count;
			info.AddValue("n",N);
			for(int i = 0;i<N;i++)
				info.AddValue("i"+i.ToString(),values[i]);
		}
		
		protected NumberArray(SerializationInfo info, StreamingContext context )
		{
			int N = info.GetInt32("n");
			values = new double[N];
			for(int i = 0;i<N;i++)
				values[i] = info.GetDouble("i"+i.ToString());
		}
		#endregion
		#region ICloneable Methods
		public object Clone()
		{
			NumberArray v = new NumberArray();
			int N = Count;
			for(int i = 0;i<N;i++)
				v[v.Count] = this.values[i];
			return v;
		}
		#endregion

	}
	[Serializable]
	public class PropNumberArray : clsProperty, ISerializable,  ICloneable, IPropertyIndexer
	{
		public static NumberArray ToNumberArray(object p){
			NumberArray m = p as NumberArray;
			if(m!=null) return m;
			else return new NumberArray();
		}
		#region constructors

		public PropNumberArray()
		{
			oValue = new NumberArray();
		}
		public PropNumberArray(object p)
		{
			NumberArray m = p as NumberArray;
			if(m!=null) oValue = m.Clone();
			else oValue = new NumberArray();
		}
		#endregion
		#region basic properties
		public override string ToDispString()
		{
			return this.ToString();
		}
		public override string ToString()
		{
			if(oValue!=null) return oValue.ToString();
			else return "";
		}
		public override bool IsMultipleValued()
		{
			return true;
		}
		#endregion
		#region property operators

		public override object getCoreValue(object key)
		{
			int index = 0;
			try
			{
				index = Convert.ToInt32(key);
			}
			catch
			{
			}
			clsEPMathPerformer pfm = owner as clsEPMathPerformer;
			// The owner's evaluate runs with the same index before the value is read, but only
			// when the owner is a clsEPMathPerformer. An unconvertible key leaves index at 0.
			if(pfm!=null) pfm.evaluate(index);
			NumberArray m = ToNumberArray(oValue);
			return m[index];
		}
		public override bool setProperty(object key, object oVal)
		{
		//this code assume the PropertyDescription is expecting a single value.
			int index = 0;
			try
			{
				index = Convert.ToInt32(key);
			}
			catch
			{
				return false;
			}
			NumberArray m = ToNumberArray(oValue);
			m[index]= ToDouble(oVal);
			oValue = m;
			return true;
		}
		#endregion

		#region serialization
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Writes an empty array rather than null, so the deserializing constructor's cast
			// receives a NumberArray.
			if(oValue==null) oValue = new NumberArray();
			info.AddValue("v",oValue ,typeof(NumberArray));
		}
		
		protected PropNumberArray(SerializationInfo info, StreamingContext context )
		{
			oValue =(NumberArray) info.GetValue("v",typeof(NumberArray));
		}
		#endregion

		#region ICloneable methods
		public new object Clone()
		{
			return Clone2();			
		}
		#endregion

		#region Interface IPropertyIndexer
		public string IndexerName
		{
			get{
				return "Math Expression Result";
			}
		}
		public bool TypeInEdit{
			get{
				return true;
			}
		}
		public object SelectIndex(Form caller, object indexer)
		{
			SelectIndex si = owner as SelectIndex;
			if(si!=null)
			{
				int i = 0;
				try
				{
					// An unconvertible indexer starts the selection at 0. If the owner is not a
					// SelectIndex, or MakeSelection returns false, the original indexer is
					// returned unchanged.
					i = Convert.ToInt32(indexer);
				}
				catch
				{
				}
				if(si.MakeSelection(caller,ref i))
					return i;
			}
			return indexer;
		}
		public Hashtable ValueCollection
		{
			get{
				// Keys are the element indices 0 to Count-1, each mapped to its double.
				Hashtable h = new Hashtable();
				NumberArray m = ToNumberArray(oValue);
				for(int i = 0;i<m.Count;i++)
					h.Add(i,m[i]);
				return h;
			}
		}
		public Boolean AsProperty
		{
			get{
				return true;
			}
		}
		#endregion

		#region IIconSupplier Members

		public int IconType
		{
			get { return 11; }
		}

		#endregion

		#region IValueMenu Members
		public void OnLoad()
		{
		}

		public clsPropertyDesc CreateValueDescObject(object AdditionalID)
		{
			return new clsPropertyDesc();
		}
		#endregion

	}
}
