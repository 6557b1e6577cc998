/*
 * Holds one main math expression and an array of further expressions, gives values to their
 * variables and evaluates them on request. Every property lives in propDescs: seven fixed slots
 * indexed by the ID_ constants, then one slot per variable of the main formula, which
 * ParameterCount creates or replaces whenever the array length no longer matches. Variable values
 * come first from those per-variable slots and otherwise from the named run-data table. evaluate()
 * stores into the Result slot, and evaluate(idx) stores one entry of Results. Actions arrive
 * through DO with ids from the shared method table. Serialization saves the name, formula, run
 * data, per-variable values and expression array, and OnDeserialize sizes the results array.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using EPControl;

namespace EPMath
{
	/// <summary>
	/// Summary description for clsEPMathPerformer.
	/// </summary>
    /// 
    #region "clsEPMathPerformer"
    [Serializable()]
    public class clsEPMathPerformer : IPerformer, Iepid, IProperties, ISerializable, IUIResource, SelectIndex
    {
        /// <summary>
        /// These ids index propDescs. ID_StaticCount (7) is both the number of fixed slots and the
        /// index of the first per-variable slot, so the second variable of the formula sits at
        /// index 8.
        /// </summary>
        public const int ID_Name = 0; public const int ID_Formula = 1; public const int ID_RunData = 2; public const int ID_Result = 3;
        public const int ID_FormArray = 4; public const int ID_Results = 5; public const int ID_Count = 6; public const int ID_StaticCount = 7;

        //method id's
        private const int IDM_SetFormula = 0; private const int IDM_SetRunData = 1; private const int IDM_Evaluate = 2; private const int IDM_SetProp = 3;
        /// <summary>
        /// CreateMethods sizes the table with this value during type initialization, so an IDM_ id
        /// at or above it would index past the array there. getMethod also uses it as its upper
        /// bound.
        /// </summary>
        private const int MethodCount = 4;//count of methods - last method id+1

        /// <summary>
        /// This blank bitmap is shared by every instance and is returned by ImageIcon whenever no
        /// instance image has been set.
        /// </summary>
        private static Image DefImg = new Bitmap(16, 16);
        //category names,descriptions
        private static string TypeName = "";
        private static string sDesc = "";

        //UI strings
        private static clsUIMessages objUIType = new clsUIMessages("MSGS_PERFORMER_EPMATH_TYPE", new ArrayList(new String[] { "EP MathFun", "Math expression funcion" }));
        /// <summary>
        /// Each list is looked up by position with an ID_ value, so entry order must match the ID_
        /// constants. The same holds for the description list below.
        /// </summary>
        private static clsUIMessages objUIProperty = new clsUIMessages("MSGS_PERFORMER_EPMATH_PROP", new ArrayList(new string[] { "Name", "Math expression", "Expression Params", "Result", "Expression Array", "Results", "Number of Expressions" }));
        private static clsUIMessages objUIPropertyDesc = new clsUIMessages("MSGS_PERFORMER_EPMATH_PROPDESC", new ArrayList(new string[]{
                "user defined name of this EPMath performer.",
                "math expression",
                "values per expression",
                "result of the evaluation function.",
                "array of math expressions",
                "the results of the evaluation of every expression in the array.",
                "total number of expressions in the array."
        }));
        /// <summary>
        /// Method names and descriptions are looked up by IDM_ id in getMethod, so their order must
        /// follow the IDM_ constants.
        /// </summary>
        private static clsUIMessages objUIMethod = new clsUIMessages("MSGS_MESSAGES_EVENTS", new ArrayList(new String[] { "Set Math Expression", "Set Math Params", "Evaluate", "Set property" }));
        private static clsUIMessages objUIMethodDesc = new clsUIMessages("MSGS_MESSAGES_EVENTS_DESC", new ArrayList(new string[] { "Sets math expression", "Sets math expression parameters", "Evaluates math expression", "Set EPMath property" }));

        /// <summary>
        /// This dialog text table is public and is handed out by GetUITexts together with the other
        /// five tables.
        /// </summary>
        public static clsUIMessages objUIdlgPropMath = new clsUIMessages("MSGS_DLGPROP_EPMATH", new ArrayList(new string[]{
            "Edit the displayed string:",
			 "Pick your items from the list below, select , enable each item.",
			 "Items are filled, Type a name for the EP Math Expression array, and press OK.",
			 "No value have been defined for this property or it is empty. Please use the date/time editor to specify a valid value.",
			 "Display Dates:",
            "Expression",
			 "Variables",
			 "Edit Expression",
            "Expression Array",
            "Expression array count:",
            "Expressions:"
		 }));
        private static string[] PROPNames;
        private static string[] PROPDescs;
        /// <summary>
        /// The table is built once for the type and shared by all instances. getMethod rebinds its
        /// owner to whichever instance asked last.
        /// </summary>
        private static clsMethod[] objMethods = CreateMethods();
        #region "Config"
        /// <summary>
        /// The method table, indexed by the IDM_ constants, with each method's parameters.
        /// </summary>
        private static clsMethod[] CreateMethods()
        {
            // SetFormula takes an expression. SetRunData takes a variable name plus a value
            // defaulting to 0.0. Evaluate and SetProp take a performer-property target, and
            // SetProp also takes a value to write into it.
            clsMethod[] m = new clsMethod[MethodCount];
            m[IDM_SetFormula] = new clsMethod(IDM_SetFormula, new clsPropExpressionDesc(0, false, null));
            m[IDM_SetRunData] = new clsMethod(IDM_SetRunData, new PropVariableNameDesc(0, false, ""), new clsPropertyDesc(1, false, (double)0));
            // DO writes the Evaluate result through this target when it is a performer property.
            // Otherwise it reads the parameter's value as a run-data variable name.
            clsPropertyDesc target = new clsPropertyDesc(0, false, null);
            target.objProperty = new clsPropPerformerProp();
            m[IDM_Evaluate] = new clsMethod(IDM_Evaluate, target);
            clsPropertyDesc prop = new clsPropertyDesc(0, false, null);
            prop.objProperty = new clsPropPerformerProp();
            m[IDM_SetProp] = new clsMethod(IDM_SetProp, prop, new clsPropertyDesc(1, false, null));
            return m;
        }
        /// <summary>
        /// Both constructors call this before anything reads propDescs. It fills only the fixed
        /// slots; per-variable slots are added later by ParameterCount.
        /// </summary>
        private void classInit()
        {
            //property desc id ; designable,serializable ; object

            propDescs[ID_Name] = new clsPropertyDesc(ID_Name, false, "");
            // Name can be edited while designing but not at run time, and it is flagged as the
            // object's name attribute.
            propDescs[ID_Name].bRuntimeReadOnly = true;
            propDescs[ID_Name].nAttributes = clsPropertyDesc.Attr_Name;

            propDescs[ID_Formula] = new clsPropExpressionDesc(ID_Formula, false, "");

            // This slot is a name-to-value table. Actions store values in it, and evaluation falls
            // back to it for any variable without a per-variable value.
            propDescs[ID_RunData] = new clsPropRunDataDesc(ID_RunData, false, 0);

            propDescs[ID_Result] = new clsPropertyDesc(ID_Result, false, (double)0);
            // Result is computed by evaluate(), so it is read-only both while designing and at run
            // time.
            propDescs[ID_Result].bReadOnly = true;
            propDescs[ID_Result].bRuntimeReadOnly = true;

            // This slot holds the expression array; evaluate(idx) and the Count and Results
            // properties are derived from it.
            propDescs[ID_FormArray] = new PropExpArrayDesc(ID_FormArray, false, null);
            propDescs[ID_Results] = new PropNumberArrayDesc(ID_Results, false, null);
            propDescs[ID_Results].bReadOnly = true;
            propDescs[ID_Results].bRuntimeReadOnly = true;

            propDescs[ID_Results] = new PropNumberArrayDesc(ID_Results, false, null);
            propDescs[ID_Results].bReadOnly = true;
            propDescs[ID_Results].bRuntimeReadOnly = true;

            // Count is refreshed from the expression array's length every time the indexer reads
            // it.
            propDescs[ID_Count] = new clsPropertyDesc(ID_Count, false, 0);
            propDescs[ID_Count].bReadOnly = true;
            propDescs[ID_Count].bRuntimeReadOnly = true;
        }
        #endregion
        //static
        //local variables
        private int nParentID = 0;
        /// <summary>
        /// The Changed setter only writes this flag outside run mode.
        /// </summary>
        private bool bChanged = false;
        private Image instImg = null;
        private int nID = 0;			//instID
        /// <summary>
        /// The array starts at the seven fixed slots. ParameterCount swaps in a longer array once
        /// the formula has variables.
        /// </summary>
        private clsPropertyDesc[] propDescs = new clsPropertyDesc[ID_StaticCount];
        private IEPUIDesigner grpOwner = null;
        //===========================
        public clsEPMathPerformer()
        {
            classInit();
        }
        //implements IPerformer
        IEPUIDesigner IPerformer.GroupOwner { get { return grpOwner; } set { grpOwner = value; } }
        //serialize local variables to file
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            try
            {
                // The constructor compares this value with VERSION before reading any other key.
                info.AddValue("VER", VERSION);
                info.AddValue("ID", nID);
                string name = propDescs[ID_Name].objProperty.getCoreValue() as string;
                info.AddValue("Name", name);

                clsPropExpression f = propDescs[ID_Formula].objProperty as clsPropExpression;
                info.AddValue("e", f, typeof(clsPropExpression));

                // The run data is written with its runtime type. The constructor reads it back
                // using the type of the slot classInit created, so that slot's type must stay the
                // same.
                info.AddValue("r", propDescs[ID_RunData].objProperty, propDescs[ID_RunData].objProperty.GetType());

                Type t = typeof(clsRunData);
                // Reading ParameterCount first makes sure the per-variable slots exist, so the
                // loop can index them. With variables x and y, this writes keys "d0" and "d1".
                int n = ParameterCount;
                for (int i = 0; i < n; i++)
                {
                    info.AddValue("d" + i.ToString(), propDescs[ID_StaticCount+i].objProperty.getValue(), t);
                }

                info.AddValue("fa", propDescs[ID_FormArray].objProperty, typeof(PropExpArray));
            }
            catch (Exception err)
            {
                // Failures are rethrown as a plain Exception carrying the original message and
                // stack trace as text, so the original exception type is not kept.
                throw (new Exception(err.Message + "\r\n" + err.StackTrace)); 
            }
        }
        /// <summary>
        /// classInit runs first, so every fixed slot exists even when the stored version differs
        /// and nothing else is read. Any exception during loading is swallowed, leaving whatever
        /// slots had been set before it.
        /// </summary>
        protected clsEPMathPerformer(SerializationInfo info, StreamingContext context)//de-serialize local variables from file
        {
            try
            {

                classInit();

                // VERSION is a short written with AddValue, so it is read back as Int16.
                Int16 v = info.GetInt16("VER");
                if (v == VERSION)
                {
                    nID = info.GetInt32("ID");

                    //string
                    string s = info.GetString("Name");
                    // The name is set directly on the property object rather than through the
                    // IProperties setter.
                    propDescs[ID_Name].objProperty.setTypeAndValue(s);

                    //expression
                    propDescs[ID_Formula].objProperty = (clsPropExpression)info.GetValue("e", typeof(clsPropExpression));
                    //runData
                    propDescs[ID_RunData].objProperty = (clsPropRunData)info.GetValue("r", propDescs[ID_RunData].objProperty.GetType());

                    // The formula has already been replaced, so ParameterCount rebuilds the
                    // per-variable slots from the loaded formula's variables. This lines them up
                    // with the "d" keys GetObjectData wrote.
                    int n = ParameterCount;
                    Type t = typeof(clsRunData);
                    for (int i = 0; i < n; i++)
                    {
                        clsRunData data =info.GetValue("d" + i.ToString(), t) as clsRunData;
                        propDescs[ID_StaticCount+i].objProperty.setTypeAndValue(data);
                    }
                    // The expression array is loaded last. The results array is sized afterwards
                    // in OnDeserialize, not here.
                    propDescs[ID_FormArray].objProperty = (PropExpArray)info.GetValue("fa", typeof(PropExpArray));
                }
            }
            catch
            {
            }
            //connect object properties
            clsProperty.AssignOwner((IPerformer)this);
        }

        //-------------IPerformer-------------
        short IPerformer.Version { get { return clsEPMathPerformer.VERSION; } }
        int IPerformer.ParentID { get { return nParentID; } set { nParentID = value; } }
        void IPerformer.OnRebindData() { }
        void IPerformer.OnLanguageChange() { }
        void IPerformer.setDefault()
        {
            // The default name is simply the current instance name.
            propDescs[ID_Name].objProperty.setProperty((this as Iepid).InstanceName);

        }
        void IPerformer.OnModeChange(bool bRun) { }
        /// <summary>
        /// This replaces Results with a zero-filled array as long as the expression array, so 3
        /// expressions give [0, 0, 0]. Any earlier results are discarded.
        /// </summary>
        private void setResultDim()
        {
            ExpArray ea = PropExpArray.ToExpArray(propDescs[ID_FormArray].objProperty.getCoreValue());
            double[] v = new double[ea.Count];
            NumberArray na = new NumberArray(v);
            propDescs[ID_Results].objProperty.setTypeAndValue(na);
        }
        void IPerformer.OnDeserialize()
        {
            // After loading, Results is empty until it is sized to match the loaded expression
            // array.
            setResultDim();
        }
        void IPerformer.OnClosing() { }
        void IPerformer.setRunData(string dataName, object data)
        {
            // Run data is always kept in the run-data slot's table, keyed by variable name.
            clsPropRunData d = propDescs[ID_RunData].objProperty as clsPropRunData;
            d.SetRunData(dataName, data);
        }
        object IPerformer.getRunData(string dataName)
        {
            clsPropRunData d = propDescs[ID_RunData].objProperty as clsPropRunData;
            return d.GetRunData(dataName);
        }
        int IPerformer.getMethodCount() { return MethodCount; }
        /// <summary>
        /// The method objects are shared, so each call re-points the method and its parameter
        /// descriptors to this instance and refreshes the localized text by index. An out-of-range
        /// index returns null.
        /// </summary>
        clsMethod IPerformer.getMethod(int index)
        {
            if ((index >= 0) && (index < MethodCount))
            {
                objMethods[index].owner = this;

                for (int i = 0; i < objMethods[index].ParamCount; i++)
                {
                    clsPropertyDesc pd = objMethods[index].getParameterType(i);
                    if (pd != null) pd.SetOwner(this);
                }
                objMethods[index].SetDescription(clsAppGlobals.objUIText.GetText(objUIMethod, (ushort)index), clsAppGlobals.objUIText.GetText(objUIMethodDesc, (ushort)index));

                // The variable-name parameter of SetRunData gets this instance's run-data table as
                // its selector, so its choices come from the names stored there.
                if (index == IDM_SetRunData)
                {
                    PropVariableNameDesc pd = objMethods[index].getParameterType(0) as PropVariableNameDesc;
                    pd.selector =propDescs[ID_RunData].objProperty as EPControl.IPropertyIndexer;
                }
                return objMethods[index];

            }
            return null;
        }
        void IPerformer.OnSetMethodParameter(clsMethod Method) { }
        DialogResult IPerformer.SetActionParameters(clsMethod Method, clsAction objAct)
        {
            return DialogResult.Retry;
        }
        /// <summary>
        /// The action's method id picks the case, and an unknown id does nothing. Any exception is
        /// reported through NotifyException and not rethrown.
        /// </summary>
        void IPerformer.DO(clsAction objAction, object sender, EPControl.EPSTDEventArgs e)
        {
            try
            {
                switch (objAction.nMethodID)
                {
                    case IDM_SetFormula:
                        {
                            // The action's parameter object itself becomes the formula slot.
                            // AssignVariables then links the formula's terms to its variable
                            // table. The per-variable slots are resized the next time
                            // ParameterCount is read.
                            propDescs[ID_Formula].objProperty = objAction.methodParams[0];
                            clsExpression exp = propDescs[ID_Formula].objProperty.getCoreValue() as clsExpression;
                            if (exp != null) exp.AssignVariables();
                        }
                        break;
                    case IDM_SetRunData:
                        {
                            // The first parameter is converted to a name string. The second is
                            // stored as-is, whatever its type.
                            string sVariable = clsProperty.ToString(objAction.methodParams[0].getCoreValue());
                            object val = objAction.methodParams[1].getCoreValue();
                            (this as IPerformer).setRunData(sVariable, val);
                        }
                        break;
                    case IDM_Evaluate:
                        {
                            // Evaluation runs first, so the Result slot is updated even before the
                            // target is chosen.
                            double result = evaluate();
                            clsPropPerformerProp p = objAction.methodParams[0] as clsPropPerformerProp;
                            if (p != null)
                            {
                                p.SetOwnerProperty((object)result);
                            }
                            else
                            {
                                // When the target is not a performer property, its value is taken
                                // as a variable name and the result is stored in run data under
                                // it, where later evaluations can read it.
                                string sVariable = clsProperty.ToString(objAction.methodParams[0].getCoreValue());
                                (this as IPerformer).setRunData(sVariable, result);
                            }
                        }
                        break;
                    case IDM_SetProp:
                        {
                            clsPropPerformerProp s = objAction.methodParams[0] as clsPropPerformerProp;
                            // Nothing happens unless the first parameter is a performer-property
                            // descriptor whose value is a clsPerformerProp. The PropertyID in that
                            // value picks the property to write.
                            clsPerformerProp pp = (objAction.methodParams[0].getValue()) as clsPerformerProp;

                            if ((pp != null) && (s != null))
                            {
                                switch (pp.PropertyID)
                                {
                                    case clsEPMathPerformer.ID_Formula:
                                        clsExpression exp = objAction.methodParams[1].getCoreValue() as clsExpression;
                                        // Unlike IProperties.setProperty, this path stores a null
                                        // expression too, and it links variables only when the
                                        // expression is not null.
                                        propDescs[clsEPMathPerformer.ID_Formula].objProperty.setTypeAndValue(exp);
                                        if (exp != null) exp.AssignVariables();
                                        break;
                                    case clsEPMathPerformer.ID_RunData://name value
                                        (this as IProperties).setProperty(pp.PropertyID,pp.AdditionalID, objAction.methodParams[1].getValue());
                                        break;
                                    default:
                                        (this as IProperties).setProperty(pp.PropertyID, pp.AdditionalID, objAction.methodParams[1].getCoreValue());
                                        break;
                                }
                            }

                        }
                        break;

                }
            }
            catch (Exception err)
            {
                clsAppGlobals.NotifyException(this, err);
            }
        }
        /// <summary>
        /// The performer raises no events, so the event lookups below return zero, null or empty
        /// strings.
        /// </summary>
        int IPerformer.getEventCount() { return 0; }
        IEvent IPerformer.getEventByIndex(int Index) { return null; }
        IEvent IPerformer.getEventByID(int eventID) { return null; }
        string IPerformer.getEventNameByID(int index) { return ""; }
        string IPerformer.getEventDescByID(int index) { return ""; }


        //-------------IProperties-------------//
        int IProperties.Count
        {
            get
            {
                try
                {
                    // The count is the seven fixed slots plus the formula's variables. A formula
                    // using x and y gives 9. Reading it may resize propDescs through
                    // ParameterCount.
                    return ParameterCount + clsEPMathPerformer.ID_StaticCount;
                }
                catch (Exception err)
                {
                    clsAppGlobals.NotifyException(this, err);
                }
                return 0;
            }
        }
        /// <summary>
        /// Reading this is not side-effect free. When propDescs' length differs from 7 plus the
        /// variable count, it builds a new array that keeps the fixed slots and adds a fresh
        /// run-data slot per variable, named after it. Any per-variable values already held are
        /// lost then. A formula whose variable count stays the same keeps its old slots, even if
        /// the names changed.
        /// </summary>
        public int ParameterCount
        {
            get
            {
                try
                {
                    clsExpression f = propDescs[ID_Formula].objProperty.getCoreValue() as clsExpression;
                    // No formula, or a formula without variables, returns 0 without shrinking
                    // propDescs. Slots left from an earlier formula then stay in the array but are
                    // ignored by Count and the indexer.
                    if (f == null) return 0;
                    if (f.variables == null) return 0;

                    //resize
                    if (propDescs.Length != (clsEPMathPerformer.ID_StaticCount + f.variables.Length))
                    {
                        // For example, with variables x, y and z and an array of length 8, the new
                        // array has length 10, with slots 7, 8 and 9 named x, y and z.
                        clsPropertyDesc[] pdAdd = new clsPropertyDesc[f.variables.Length + clsEPMathPerformer.ID_StaticCount];
                        int i;
                        for (i = 0; i < clsEPMathPerformer.ID_StaticCount; i++)
                        {
                            pdAdd[i] = propDescs[i];
                        }
                        propDescs = pdAdd;
                        for (i = 0; i < f.variables.Length; i++)
                        {
                            clsPropRunData1Desc pdAdd1 = new clsPropRunData1Desc(i + clsEPMathPerformer.ID_StaticCount, false, null);
                            clsPropRunData1 p = pdAdd1.objProperty as clsPropRunData1;
                            clsRunData d = (p.getValue() as clsRunData);
                            d.sDataName = f.variables[i].sName;
                            
                            propDescs[i + clsEPMathPerformer.ID_StaticCount] = pdAdd1;
                        }
                    }
                    
                    
                    return f.variables.Length;
                    
                }
                catch (Exception err)
                {
                    // A failure is reported, and the getter falls through to return 0.
                    clsAppGlobals.NotifyException(this, err);
                }
                return 0;
            }
        }
        string IProperties.GetPropertyName(int index)
        {
            if (index < 0) return "";
            // A fixed index returns localized text. A higher index returns the name of the formula
            // variable at (index - 7), and anything out of range returns "".
            if (index < clsEPMathPerformer.ID_StaticCount) return clsAppGlobals.objUIText.GetText(clsEPMathPerformer.objUIProperty, (ushort)index);
            else
            {
                int n = index - clsEPMathPerformer.ID_StaticCount;

                clsExpression f = propDescs[ID_Formula].objProperty.getCoreValue() as clsExpression;
                if (f != null)
                {
                    if (f.variables != null)
                    {
                        if ((n >= 0) && (n < f.variables.Length))
                        {
                            return f.variables[n].sName;
                        }
                    }
                }
                return "";
            }
        }
        string IProperties.GetPropertyDesc(int index)
        {
            if (index < 0) return "";
            if (index < clsEPMathPerformer.ID_StaticCount) return clsAppGlobals.objUIText.GetText(clsEPMathPerformer.objUIPropertyDesc, (ushort)index);
            else
            {
                int n = index - clsEPMathPerformer.ID_StaticCount;
                // The number is zero-based, so index 8 gives "Parameter 1 for the math
                // expression". No upper bound is checked here.
                return "Parameter " + n.ToString() + " for the math expression";
            }
        }
        clsPropertyDesc IProperties.GetDescObject(int index)
        {
            // This returns the raw slot. Unlike the indexer, it does not evaluate or refresh
            // Count, and it only checks against the current array length.
            if ((propDescs != null) && (index >= 0) && (index < propDescs.Length)) return propDescs[index];
            return null;
        }
        clsPropertyDesc IProperties.this[int index]
        {
            get
            {
                try
                {
                    if (index == ID_Name) return propDescs[ID_Name];
                    if (index == ID_Formula) return propDescs[ID_Formula];
                    if (index == ID_RunData) return propDescs[ID_RunData];
                    if (index == ID_Result)
                    {
                        // Reading Result triggers a fresh evaluation, so the slot returned always
                        // holds the current value of the formula.
                        evaluate();
                        return propDescs[ID_Result];
                    }
                    if (index == ID_FormArray)
                    {
                        return propDescs[ID_FormArray];
                    }

                    if (index == ID_Results)
                    {
                        return propDescs[ID_Results];
                    }
                    if (index == ID_Count)
                    {
                        ExpArray ea = PropExpArray.ToExpArray(propDescs[ID_FormArray].objProperty.getCoreValue());
                        // Count is recomputed from the expression array on every read rather than
                        // stored.
                        propDescs[ID_Count].objProperty.setProperty(ea.Count);
                        return propDescs[ID_Count];
                    }
                        
                    //pass to supporting object
                    int n = ParameterCount;
                    // Per-variable slots are returned only within the current variable count. Any
                    // other index ends with null.
                    if ((index >= clsEPMathPerformer.ID_StaticCount) && (index < clsEPMathPerformer.ID_StaticCount + n))
                    {
                        return propDescs[index];
                    }
                }
                catch (Exception err)
                {
                    clsAppGlobals.NotifyException(this, err);
                }

                return null;
            }
        }
        void IProperties.OnPropertyChange(int index, object rawData, ref bool bReload)
        {
            // A formula change resizes the per-variable slots and sets bReload, so the caller
            // reloads the property list that now has a different length.
            if (index == ID_Formula)
            {
                // cnt is never used; the read is there for its resizing side effect.
                int cnt = ParameterCount;
                bReload = true;
            }
            else if (index == ID_FormArray)
            {
                //find variables to all the expressions and add them to the runData
                clsPropRunData d = propDescs[ID_RunData].objProperty as clsPropRunData;
                // Every variable name used by any expression in the array that is missing from run
                // data is added with 0.0, so evaluate(idx) finds a value for it. Results is then
                // resized to the new array length.
                ExpArray ea = PropExpArray.ToExpArray(propDescs[index].objProperty.getCoreValue());
                int n = ea.Count;
                for (int i = 0; i < n; i++)
                {
                    clsExpression f = ea[i].getCoreValue() as clsExpression;
                    if (f != null)
                    {
                        if (f.variables != null)
                        {
                            for (int j = 0; j < f.variables.Length; j++)
                            {
                                if (d.GetDataByName(f.variables[j].sName) == null)
                                {
                                    d.SetRunData(f.variables[j].sName, (double)0);
                                }
                            }
                        }
                    }
                }
                setResultDim();
            }
            (this as IProperties).Changed = true;
        }
        bool IProperties.Changed
        {
            get { return bChanged; }
            set
            {
                // While running, writes are ignored, so changes made at run time never mark the
                // performer as changed.
                if (clsAppGlobals.RunMode == false)
                {
                    bChanged = value;
                }
            }
        }
        //values for other types are stored in their classes
        void IProperties.setProperty(int index, object key, object oV)
        {
            // Result, Results, Count, FormArray and out-of-range indexes match no branch, so they
            // are ignored here.
            if (index == ID_Name)
            {
                propDescs[ID_Name].objProperty.setProperty(oV);
            }
            else if (index == ID_Formula)
            {
                // A value that is not an expression, including null, leaves the formula unchanged.
                // An accepted expression gets its terms linked to its variables.
                clsExpression p = oV as clsExpression;
                if (p != null)
                {
                    propDescs[index].objProperty.setProperty(p);
                    p.AssignVariables();
                }
            }
            else if (index == ID_RunData)
            {
                // Run data is written under the given key.
                propDescs[index].objProperty.setProperty(key, oV);
            }
            else
            {
                int n = ParameterCount;
                if ((index >= clsEPMathPerformer.ID_StaticCount) && (index < clsEPMathPerformer.ID_StaticCount + n))
                {
                    //pass to supporting object
                    propDescs[index].objProperty.setProperty(oV);

                }
            }
        }
        /// <summary>
        /// Name and Formula return core values, and run data is looked up by key. Results evaluates
        /// the expression at the index given by key, then returns that entry. Per-variable indexes
        /// return their slot's value, and every other index returns null.
        /// </summary>
        object IProperties.getProperty(int index, object key)//getValue
        {
            if (index == ID_Name)
            {
                return propDescs[ID_Name].objProperty.getCoreValue();
            }
            else if (index == ID_Formula)
            {
                return propDescs[ID_Formula].objProperty.getCoreValue();
            }
            else if (index == ID_RunData)
            {
                return propDescs[index].objProperty.getCoreValue(key);
            }

            if (index == ID_Results)
            {
                int idx = 0;
                try
                {
                    // A numeric key such as "2" selects expression 2. A key that cannot be
                    // converted falls back to expression 0, while the original key is still used
                    // to read the entry.
                    idx = Convert.ToInt32(key);
                }
                catch
                {
                }
                evaluate(idx);
                return propDescs[ID_Results].objProperty.getCoreValue(key);
            }

            int n = ParameterCount;
            if ((index >= clsEPMathPerformer.ID_StaticCount) && (index < clsEPMathPerformer.ID_StaticCount + n))
            {
                return propDescs[index].objProperty.getCoreValue();
            }
            return null;
        }

        //Iepid implementation --------
        //StaticTypeName readonly,StaticParentCategory readonly
        //StaticCategory readonly
        //ImageIcon readonly
        //InstanceName .set .get
        string Iepid.StaticTypeName
        {
            get { return clsAppGlobals.objUIText.GetText(clsEPMathPerformer.objUIType, 0); }
            set { clsEPMathPerformer.TypeName = value; }
        }
        string Iepid.StaticParentCategory { get { return ""; } }
        string Iepid.StaticCategory { get { return clsAppGlobals.objUIText.GetText(ep.objCtrlTypes, 6); } }
        string Iepid.StaticDescription
        {
            get { return clsAppGlobals.objUIText.GetText(clsEPMathPerformer.objUIType, 1); }
            set
            {
                clsEPMathPerformer.sDesc = value;
            }
        }

        Image Iepid.ImageIcon
        {
            get
            {
                // The instance image, when set, takes precedence over the shared default bitmap.
                if(instImg!=null)
                    return instImg;
                return clsEPMathPerformer.DefImg;
            }
            set { instImg = value; }
        }


        string Iepid.InstanceName
        {
            // The name is stored in the Name property slot, so renaming through InstanceName and
            // through setProperty change the same value.
            get { return propDescs[ID_Name].objProperty.getCoreValue() as string; }
            set
            {
                propDescs[ID_Name].objProperty.setTypeAndValue(value);
            }
        }

        int Iepid.ID { get { return nID; } set { nID = value; } }

        /// <summary>
        /// Each formula variable gets its value before the expression is evaluated, and the result
        /// is written to the Result slot and returned. Without a formula, or with neither positive
        /// nor negative terms, 0 is stored and returned.
        /// </summary>
        private double evaluate()
        {
            double result = 0;

            clsPropExpression exp = propDescs[ID_Formula].objProperty as clsPropExpression;
            if (exp != null)
            {
                clsExpression expVal = exp.getValue() as clsExpression;
                if (expVal != null)
                {
                    if ((expVal.positiveTerms != null) || (expVal.negativeTerms != null))
                    {
                        if (expVal.variables != null)
                        {
                            for (int i = 0; i < expVal.variables.Length; i++)
                            {
                                try
                                {
                                    object raw =null;
                                    
                                    // propDescs may not have been resized since the formula was
                                    // set, so a missing per-variable slot is skipped instead of
                                    // indexed.
                                    if((ID_StaticCount+i)<propDescs.Length)
                                    {
                                        raw = propDescs[ID_StaticCount + i].objProperty.getCoreValue();
                                    }
                                    // A variable whose own slot holds null takes its value from
                                    // run data by name. If slot x is null and run data has x = 5,
                                    // x evaluates as 5.
                                    if (raw == null)
                                    {
                                        raw = propDescs[ID_RunData].objProperty.getCoreValue(expVal.variables[i].sName);
                                    }
                                    // A DBNull value counts as 0.
                                    if (raw == DBNull.Value)
                                    {
                                        raw=0;
                                    }
                                    expVal.variables[i].dValue = Convert.ToDouble(raw);
                                }
                                catch
                                {
                                }
                            }
                        }
                        result = expVal.evaluate();
                    }
                }
            }
            propDescs[ID_Result].objProperty.setProperty(result);
            return result;
        }
        /// <summary>
        /// This works like evaluate() for the expression at idx, except that variable values come
        /// only from run data. The result goes into entry idx of Results, which OnPropertyChange
        /// keeps sized and filled with default values.
        /// </summary>
        public void evaluate(int idx)
        {
            double result = 0;

            ExpArray ea = PropExpArray.ToExpArray(propDescs[ID_FormArray].objProperty.getCoreValue());
            clsExpression expVal = ea[idx].getCoreValue() as clsExpression;

            if (expVal != null)
            {
                if ((expVal.positiveTerms != null) || (expVal.negativeTerms != null))
                {
                    if (expVal.variables != null)
                    {
                        for (int i = 0; i < expVal.variables.Length; i++)
                        {
                            try
                            {
                                object raw = propDescs[ID_RunData].objProperty.getCoreValue(expVal.variables[i].sName);
                                if (raw == DBNull.Value) raw = 0;
                                expVal.variables[i].dValue = Convert.ToDouble(raw);
                            }
                            catch
                            {
                            }
                        }
                    }
                    result = expVal.evaluate();
                }
            }
            // The entry is written even when the expression is missing or has no terms, so such an
            // entry reads back as 0.
            propDescs[ID_Results].objProperty.setProperty(idx,result);
        }

        // IUIResource
        public EPControl.IUIText[] GetUITexts()
        {
            // The returned tables are the ones this type's localized text comes from: type,
            // property names and descriptions, method names and descriptions, and the dialog
            // strings.
            EPControl.IUIText[] arr = new EPControl.IUIText[6];
            arr[0] = clsEPMathPerformer.objUIType;
            arr[1] = clsEPMathPerformer.objUIProperty;
            arr[2] = clsEPMathPerformer.objUIPropertyDesc;
            arr[3] = clsEPMathPerformer.objUIMethod;
            arr[4] = clsEPMathPerformer.objUIMethodDesc;
            arr[5] = clsEPMathPerformer.objUIdlgPropMath;

            return arr;
        }
        public bool MakeSelection(Form caller, ref int index)
        {
            ExpArray ea = PropExpArray.ToExpArray(propDescs[ID_FormArray].objProperty.getCoreValue());
            // With an empty expression array, no dialog is shown and false is returned. A
            // cancelled dialog also returns false and leaves index unchanged.
            if (ea.Count > 0)
            {
                using (dlgPropExpArray d = new dlgPropExpArray())
                {
                    d.LoadData(ea);
                    d.SetSelect();
                    if (d.ShowDialog(caller) == DialogResult.OK)
                    {
                        index = d.SelectedIndex;
                        return true;
                    }
                }
            }
            return false;
        }
        public string DistributionFiles()
        {
            // This names the library file to ship with this performer.
            return "EPMathFun.dll";
        }
        /// <summary>
        /// The constructor loads saved data only when the stored "VER" equals this value. Any other
        /// value loads with defaults.
        /// </summary>
        private const short VERSION = 1;
    }
    #endregion

}
