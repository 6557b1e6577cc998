using System;

namespace EPMath
{
	/// <summary>
	/// Summary description for clsSTDConsts.
	/// </summary>
	public class clsSTDConsts
	{
        //tables,categories
		public const ushort CatID=13;//category
		public const string CatName="Math expression";
		public clsSTDConsts()
		{
		}
	}

}
