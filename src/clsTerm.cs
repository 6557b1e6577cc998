using System;
using System.Runtime.Serialization;

namespace EPMath
{
	/// <summary>
	/// One term of a sum: the product of its factors divided by each of its divisors. A factor is a
	/// clsConstant, a clsVariable or a parenthesised clsExpression. Example: a*2/(b+1).
	/// </summary>
	[Serializable]
	public class clsTerm : clsExpression, ISerializable
	{
		public clsExpression[] factors = null;
		public clsExpression[] divisors = null;
		//-----------------------------------
		public clsTerm()
		{
		}
		//-----------------------------------
		private static clsExpression[] Append(clsExpression[] list, clsExpression item)
		{
			int n = (list==null)?0:list.Length;
			clsExpression[] temp = new clsExpression[n+1];
			for(int i=0;i<n;i++)
			{
				temp[i]=list[i];
			}
			temp[n]=item;
			return temp;
		}
		public void AddFactor(bool bMultiply, clsExpression f)
		{
			if(bMultiply) factors = Append(factors,f);
			else divisors = Append(divisors,f);
		}
		//=====================================
		public override clsExpression Clone2()
		{
			clsTerm obj = new clsTerm();
			if(factors!=null)
			{
				for(int i=0;i<factors.Length;i++) obj.AddFactor(true,factors[i].Clone2());
			}
			if(divisors!=null)
			{
				for(int i=0;i<divisors.Length;i++) obj.AddFactor(false,divisors[i].Clone2());
			}
			return obj;
		}
		//-----------------------------------
		public override void SetParent(clsExpression p)
		{
			objParent=p;
			SetParent(factors);
			SetParent(divisors);
		}
		private void SetParent(clsExpression[] list)
		{
			if(list==null) return;
			for(int i=0;i<list.Length;i++)
			{
				// The root's variables are shared and keep their own parent.
				if(!(list[i] is clsVariable)) list[i].SetParent(this);
			}
		}
		//--------------------------
		/// <summary>
		/// Replaces each variable factor by the variable of the same name in the shared array this
		/// term was handed, and passes that array on to the parenthesised factors.
		/// </summary>
		public override void AssignVariables()
		{
			AssignVariables(factors);
			AssignVariables(divisors);
		}
		private void AssignVariables(clsExpression[] list)
		{
			if(list==null || variables==null) return;
			for(int i=0;i<list.Length;i++)
			{
				clsVariable v = list[i] as clsVariable;
				if(v!=null)
				{
					for(int j=0;j<variables.Length;j++)
					{
						if(variables[j]!=null && variables[j].sName==v.sName)
						{
							list[i]=variables[j];
							break;
						}
					}
				}
				else
				{
					list[i].objParent=this;
					list[i].variables=variables;
					list[i].AssignVariables();
				}
			}
		}
		//------------------------------
		public override double evaluate()
		{
			if(factors==null) return 0;
			double v = 1;
			for(int i=0;i<factors.Length;i++)
			{
				v*=factors[i].evaluate();
			}
			if(divisors!=null)
			{
				for(int i=0;i<divisors.Length;i++)
				{
					v/=divisors[i].evaluate();
				}
			}
			return v;
		}
		//=====================================
		/// <summary>
		/// Example: "a*2/(+(b)+(1))"; a parenthesised factor shows its own expression text.
		/// </summary>
		public override string ToString()
		{
			string s = "";
			if(factors!=null)
			{
				for(int i=0;i<factors.Length;i++)
				{
					if(i>0) s+="*";
					s+=FactorText(factors[i]);
				}
			}
			if(divisors!=null)
			{
				for(int i=0;i<divisors.Length;i++)
				{
					s+="/"+FactorText(divisors[i]);
				}
			}
			return s;
		}
		private static string FactorText(clsExpression f)
		{
			if(f is clsVariable || f is clsConstant) return f.ToString();
			return "("+f.ToString()+")";
		}
		//----------------------------------------
		//serialization
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			SaveList(info, "f", factors);
			SaveList(info, "d", divisors);
		}
		private static void SaveList(SerializationInfo info, string key, clsExpression[] list)
		{
			int n = (list==null)?0:list.Length;
			info.AddValue(key+"n", n);
			for(int i=0;i<n;i++)
			{
				info.AddValue(key+i.ToString(), list[i], list[i].GetType());
			}
		}
		//----------------------------------------
		protected clsTerm(SerializationInfo info, StreamingContext context):base(info, context)
		{
			int n = info.GetInt32("fn");
			for(int i=0;i<n;i++)
			{
				AddFactor(true, (clsExpression)info.GetValue("f"+i.ToString(), typeof(clsExpression)));
			}
			n = info.GetInt32("dn");
			for(int i=0;i<n;i++)
			{
				AddFactor(false, (clsExpression)info.GetValue("d"+i.ToString(), typeof(clsExpression)));
			}
		}
	}
}
