/*
 * Stores an indexable list of expression objects and wraps it as a property value for the property
 * framework. ExpArray grows its array on out-of-range writes, serializes as a count plus one entry
 * per element, and copies element by element when cloned. PropExpArray keeps an ExpArray in the
 * inherited oValue, turns the key given to getCoreValue and setProperty into an element index, and
 * reports itself as multi-valued.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using EPControl;
namespace EPMath
{
	/// <summary>
	/// Array of math expressions
	/// </summary>
	[Serializable]
	public class ExpArray : ISerializable,ICloneable
	{
		protected clsPropExpression[] exps = null;
		public ExpArray()
		{
		}
		public int Count{
			get{
				if(exps!=null) return exps.Length;
				else return 0;
			}
		}
		/// <summary>
		/// Reads outside 0..Count-1 return a new empty expression instead of throwing. Writing past
		/// the end grows the array to index+1 and fills the gap with empty expressions.
		/// </summary>
		public clsPropExpression this[int index]{
			get{
				if(index>=0&&index<Count)
					return exps[index];
				else
					return new clsPropExpression();
			}
			set{
				if(index<0||index>=Count){
					// Example: with Count 2 and index 4, the new array has length 5. Slots 0 and 1
					// keep the old expressions, 2 and 3 get new empty ones, and slot 4 is set by
					// the assignment below.
					clsPropExpression[] newarr = new clsPropExpression[index+1];
					for(int j = 0;j<index;j++)
						newarr[j] = (j<Count)?exps[j]:new clsPropExpression();
					exps = newarr;
				}
				exps[index] = value;
			}
		}
		#region display
		public override string ToString()
		{
			// Shows the element count, not the expressions.
			return Count.ToString();
		}
		#endregion
		#region serialization
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Keys are "n" for the count and "i0", "i1" and so on for the elements; the
			// deserializing constructor reads the same keys, so both must change together.
			int N = Count;
			info.AddValue("n",N);
			for(int i = 0;i<N;i++)
				info.AddValue("i"+i.ToString(),exps[i],typeof(clsPropExpression));
		}
		
		protected ExpArray(SerializationInfo info, StreamingContext context )
		{
			int N = info.GetInt32("n");
			exps = new clsPropExpression[N];
			for(int i = 0;i<N;i++)
				exps[i] = (clsPropExpression)info.GetValue("i"+i.ToString(),typeof(clsPropExpression));
		}
		#endregion
		#region ICloneable Methods
		/// <summary>
		/// Deep copy: each expression is cloned.
		/// </summary>
		public object Clone()
		{
			ExpArray v = new ExpArray();
			int N = Count;
			for(int i = 0;i<N;i++)
				v[i] = (clsPropExpression)this.exps[i].Clone2();
			return v;
		}
		#endregion
	}
	[Serializable]
	public class PropExpArray : clsProperty, ISerializable,ICloneable
	{

		public static ExpArray ToExpArray(object p){
			ExpArray m = p as ExpArray;
			if(m!=null) return m;
			return new ExpArray();
		}

		#region constructors

		public PropExpArray()
		{
			oValue = new ExpArray();
		}
		public PropExpArray(object p)
		{
			ExpArray m = p as ExpArray;
			if(m!=null) oValue = m.Clone();
			else oValue = new ExpArray();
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
			// An unconvertible key is swallowed and index stays 0, so the read falls back to the
			// first element. An out-of-range index gets a fresh empty expression from the indexer.
			int index = 0;
			try
			{
				index = Convert.ToInt32(key);
			}
			catch
			{
			}
			ExpArray m = ToExpArray(oValue);
			return m[index];
		}

		public override bool setProperty(object key, object oVal)
		{
			// Null values and values that are not expressions return false, and so does an
			// unconvertible key, which here is not defaulted to 0.
			if(oVal!=null){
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
				ExpArray m = ToExpArray(oValue);
				if(oVal is clsPropExpression)
				{
					m[index] = (clsPropExpression) oVal;
					// Needed when oValue held something other than an ExpArray: ToExpArray then
					// returned a new array, which is stored here.
					oValue = m;
					return true;				
				}
			}

			return false;
		
		}
		#endregion

		#region serialization
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if(oValue==null) oValue = new ExpArray();
			info.AddValue("v",oValue ,typeof(ExpArray));
		}
		
		protected PropExpArray(SerializationInfo info, StreamingContext context )
		{
			oValue =(ExpArray) info.GetValue("v",typeof(ExpArray));
		}
		#endregion

		#region ICloneable methods
		public new object Clone()
		{
			return Clone2();			
		}
		#endregion
	}
}
