/*
 * Represents a math expression as a flat sum: evaluate adds each positive term's value and
 * subtracts each negative term's value. The variable table lives on the root expression, the one
 * whose objParent is null. CreateVariable climbs to the root to find or append a variable by name,
 * and AssignVariables hands this object's variable array to every term, so all terms read the same
 * clsVariable objects. Callers therefore set dValue on the table's variables before calling
 * evaluate, and must re-run AssignVariables after the table is replaced. Serialization writes the
 * table only from a root and relinks the terms when loading.
 */
using System;
using System.Runtime.Serialization;

namespace EPMath
{
	/// <summary>
	/// Summary description for clsExpression.
	/// </summary>
	[Serializable]
	public class clsExpression : ISerializable,ICloneable
	{
		/// <summary>
		/// This is null on the root. GetParent and CreateVariable climb this chain, and
		/// GetObjectData writes variables only when it is null.
		/// </summary>
		public clsExpression objParent=null;
        /// <summary>
        /// On the root, this is the list CreateVariable grows. AssignVariables passes this same
        /// array, not a copy, to each term.
        /// </summary>
        public clsVariable[] variables = null;
        public clsTerm[] positiveTerms = null;
        public clsTerm[] negativeTerms = null;
        //-----------------------------------
        public clsExpression()
        {
        }
        //=====================================
        object ICloneable.Clone()
        {
            return Clone2();
        }
        public virtual clsExpression Clone2()
        {
            // The clone's objParent is left null, so a clone is always a root that owns its own
            // copies of the variables and terms.
            clsExpression obj = new clsExpression();

            int i;
            if (variables != null)
            {
                obj.variables = new clsVariable[variables.Length];
                for (i = 0; i < variables.Length; i++)
                {
                    obj.variables[i] = variables[i].Clone2() as clsVariable;
                    obj.variables[i].SetParent(obj);
                }
            }
            if (positiveTerms != null)
            {
                obj.positiveTerms = new clsTerm[positiveTerms.Length];
                for (i = 0; i < positiveTerms.Length; i++)
                {
                    obj.positiveTerms[i] = positiveTerms[i].Clone2() as clsTerm;
                    obj.positiveTerms[i].SetParent(obj);
                }
            }
            if (negativeTerms != null)
            {
                obj.negativeTerms = new clsTerm[negativeTerms.Length];
                for (i = 0; i < negativeTerms.Length; i++)
                {
                    obj.negativeTerms[i] = negativeTerms[i].Clone2() as clsTerm;
                    obj.negativeTerms[i].SetParent(obj);
                }
            }
            // The cloned terms hold their own variable copies until they are linked to the clone's.
            obj.AssignVariables();
            return obj;
        }
        //=====================================
        public clsExpression GetParent()
        {
            // Climbs recursively until no parent is found. An expression without a parent returns
            // itself.
            if(objParent==null)return this;
            return objParent.GetParent();
        }
        //-----------------------------------
		public virtual void SetParent(clsExpression p)
		{
			// Besides recording its own parent, this re-points every child variable and term to
			// this object, so a subtree moved under a new parent keeps consistent links.
			objParent=p;

            int i;

            if (variables != null)
            {
                for (i = 0; i < variables.Length; i++)
                {
                    variables[i].SetParent(this);
                }
            }
            if(positiveTerms!=null)
            {
                for(i=0;i<positiveTerms.Length;i++)
                {
                    positiveTerms[i].SetParent(this);
                }
            }
            if (negativeTerms != null)
            {
                for (i = 0; i < negativeTerms.Length; i++)
                {
                    negativeTerms[i].SetParent(this);
                }
            }
        }
        //--------------------------
        public virtual void AssignVariables()
        {
            // Terms receive a reference to this object's array, not a copy. CreateVariable
            // replaces the root's array whenever it grows, so variables added after this call are
            // not visible to the terms until it runs again.
            int i;
            if (positiveTerms != null)
            {
                for (i = 0; i < positiveTerms.Length; i++)
                {
                    positiveTerms[i].objParent = this;
                    positiveTerms[i].variables = variables;
                    positiveTerms[i].AssignVariables();
                }
            }
            if (negativeTerms != null)
            {
                for (i = 0; i < negativeTerms.Length; i++)
                {
                    negativeTerms[i].objParent = this;
                    negativeTerms[i].variables = variables;
                    negativeTerms[i].AssignVariables();
                }
            }
        }
        //=====================================
        public override string ToString()
        {
            // Each non-empty term is wrapped in parentheses with its sign. Positive terms "a" and
            // "b" plus a negative term "c" give "+(a)+(b)-(c)", and an expression without terms
            // gives "".
            string s = "";
            if(positiveTerms!=null)
            {
                string sitem;
                for(int i=0;i<positiveTerms.Length;i++)
                {
                    sitem=positiveTerms[i].ToString();
                    if(sitem.Length>0)
                    {
                        s+="+("+sitem+")";
                    }
                }
            }
            if(negativeTerms!=null)
            {
                string sitem;
                for(int i=0;i<negativeTerms.Length;i++)
                {
                    sitem=negativeTerms[i].ToString();
                    if(sitem.Length>0)
                    {
                        s+="-("+sitem+")";
                    }
                }
            }
			return s;
		}
        //----------------------------------------
		//serialization
        public virtual void GetObjectData(SerializationInfo info,StreamingContext context)
        {
            try
            {
                int n = 0;
                // An expression with a parent writes a count of 0. Its terms get their variable
                // table from the root through AssignVariables, not from the stream.
                if(objParent==null && variables!=null) n = variables.Length;
                info.AddValue("vn", n);
                int i;
                if (n > 0)
                {
                    for (i = 0; i < n; i++)
                    {
                        if (variables[i] == null)
                        {
                            // Each slot has a "vb" flag, so null entries come back as null; the
                            // value key is written only when the flag is true. Positive and
                            // negative terms follow the same pattern with "p"/"pb" and "n"/"nb"
                            // keys.
                            info.AddValue("vb" + i.ToString(), false);
                        }
                        else
                        {
                            info.AddValue("vb" + i.ToString(), true);
                            info.AddValue("v" + i.ToString(), variables[i], variables[i].GetType());
                        }
                    }
                }

                n = 0;
                if (positiveTerms == null)
                {
                    info.AddValue("pn", n);
                }
                else
                {
                    n = positiveTerms.Length;
                    info.AddValue("pn", n);
                    for (i = 0; i < n; i++)
                    {
                        if (positiveTerms[i] == null)
                        {
                            info.AddValue("pb" + i.ToString(), false);
                        }
                        else
                        {
                            info.AddValue("pb" + i.ToString(), true);
                            info.AddValue("p" + i.ToString(), positiveTerms[i], positiveTerms[i].GetType());
                        }
                    }
                }

                n = 0;
                if (negativeTerms == null)
                {
                    info.AddValue("nn", n);
                }
                else
                {
                    n = negativeTerms.Length;
                    info.AddValue("nn", n);
                    for (i = 0; i < n; i++)
                    {
                        if (negativeTerms[i] == null)
                        {
                            info.AddValue("nb" + i.ToString(), false);
                        }
                        else
                        {
                            info.AddValue("nb" + i.ToString(), true);
                            info.AddValue("n" + i.ToString(), negativeTerms[i], negativeTerms[i].GetType());
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are reported, not rethrown, so the stream can be left holding only the
                // keys written before the failure.
                EPControl.clsAppGlobals.NotifyException(this,err);
            }
        }
        //----------------------------------------
		protected clsExpression(SerializationInfo info, StreamingContext context)
		{
			//variables
			int i,n=info.GetInt32("vn");
			// A count of 0 leaves variables null, as it is for every expression with a parent.
			if(n>0)
			{
				variables=new clsVariable[n];
				Type t =typeof(clsVariable);
                bool b;
                for (i = 0; i < n; i++)
				{
                    b=info.GetBoolean("vb" + i.ToString());
                    if (b)
                    {
                        variables[i] = info.GetValue("v" + i.ToString(), t) as clsVariable;
                        // The parent link is set directly. SetParent is not used here.
                        variables[i].objParent = this;
                    }
                    else
                    {
                        variables[i] = null;
                    }
                }
			}

            //positiveTerms
			n=info.GetInt32("pn");
			if(n>0)
			{
				positiveTerms=new clsTerm[n];
				Type t =typeof(clsTerm);
                bool b;
                for (i = 0; i < n; i++)
				{
                    b = info.GetBoolean("pb" + i.ToString());
                    if (b)
                    {
                        positiveTerms[i] = info.GetValue("p" + i.ToString(), t) as clsTerm;
                        positiveTerms[i].objParent = this;
                    }
                    else
                    {
                        positiveTerms[i]=null;
                    }
				}
			}

            //negativeTerms
			n=info.GetInt32("nn");
			if(n>0)
			{
				negativeTerms=new clsTerm[n];
				Type t =typeof(clsTerm);
                bool b;
                for (i = 0; i < n; i++)
				{
                    b = info.GetBoolean("nb" + i.ToString());
                    if (b)
                    {
                        negativeTerms[i] = info.GetValue("n" + i.ToString(), t) as clsTerm;
                        negativeTerms[i].objParent = this;
                    }
                    else
                    {
                        negativeTerms[i] = null;
                    }
				}
			}
            // After all arrays are loaded, the loaded terms are linked to this object's variable
            // array.
            AssignVariables();
		}
        //------------------------------
        public clsVariable CreateVariable(string symbol)
        {
            // This always works on the root's table, so an expression and its terms share one
            // variable per name. With a table of [x, y], asking for "y" returns the existing y,
            // and asking for "z" copies the table into [x, y, z] and returns the new z. A name is
            // never added twice.
            clsVariable obj = null;
            clsExpression p = this;
            while (p.objParent != null)
            {
                p = p.objParent;
            }

            if (p.variables == null)
            {
                p.variables = new clsVariable[1];
                obj = new clsVariable();
                obj.sName = symbol;
                p.variables[0] = obj;
            }
            else
            {
                int i;
                for (i = 0; i < p.variables.Length; i++)
                {
                    // Names match when CompareTo returns 0.
                    if (p.variables[i].sName.CompareTo(symbol) == 0)
                    {
                        obj = p.variables[i];
                        break;
                    }
                }

                if (obj == null)
                {
                    //not found
                    clsVariable[] temp = new clsVariable[p.variables.Length + 1];
                    for (i = 0; i < p.variables.Length; i++)
                    {
                        temp[i] = p.variables[i];
                    }
                    obj = new clsVariable();
                    obj.sName = symbol;
                    temp[p.variables.Length] = obj;
                    p.variables = temp;
                }
            }
            return obj;
        }
        //------------------------------
        public virtual double evaluate()
        {
            // No terms, or null term arrays, contribute nothing, so an empty expression evaluates
            // to 0. Positive terms worth 3 and 2 with a negative term worth 4 give 1.
            double v = 0;
            if(positiveTerms!=null)
            {
                for(int i=0;i<positiveTerms.Length;i++)
                {
                    v+=positiveTerms[i].evaluate();
                }
            }
            if(negativeTerms!=null)
            {
                for(int i=0;i<negativeTerms.Length;i++)
                {
                    v-=negativeTerms[i].evaluate();
                }
            }
            return v;
        }
        //------------------------------
        public void AddTerm(bool bPositive, clsTerm objTerm)
        {
            // Each call copies the chosen array into a new one that is one longer and appends the
            // term. The term's parent and variables are not set here, so SetParent or
            // AssignVariables must run before it is evaluated.
            int i;
            if (bPositive)
            {
                if (positiveTerms == null)
                {
                    positiveTerms = new clsTerm[1];
                    positiveTerms[0] = objTerm;
                }
                else
                {
                    clsTerm[] temp = new clsTerm[positiveTerms.Length + 1];
                    for (i = 0; i < positiveTerms.Length; i++)
                    {
                        temp[i] = positiveTerms[i];
                    }
                    temp[positiveTerms.Length] = objTerm;
                    positiveTerms = temp;
                }
            }
            else
            {
                if (negativeTerms == null)
                {
                    negativeTerms = new clsTerm[1];
                    negativeTerms[0] = objTerm;
                }
                else
                {
                    clsTerm[] temp = new clsTerm[negativeTerms.Length + 1];
                    for (i = 0; i < negativeTerms.Length; i++)
                    {
                        temp[i] = negativeTerms[i];
                    }
                    temp[negativeTerms.Length] = objTerm;
                    negativeTerms = temp;
                }


            }
        }
	}
}
