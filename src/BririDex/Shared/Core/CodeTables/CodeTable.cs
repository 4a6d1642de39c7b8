/*
 * Holds display/code pairs and translates between them in both directions. A lookup by code or by
 * display scans the list in order and returns the first element whose value Equals the argument,
 * or null if none matches. The Get variants wrap those lookups and turn a miss into the type's
 * default value. Each lookup writes one trace line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;


namespace BririDex.Shared.Core.CodeTables
{
    public class CodeTable<D, C> : List<CodeTableElement<D, C>>
    {
	    public CodeTable()
	    {
		    Logger.Trace("[CodeTable:CodeTable]");
	    }


        /// <summary>
        /// Same as MatchCode, kept as a shorter name.
        /// </summary>
        public CodeTableElement<D, C> Match(C oCode)
        {
            return MatchCode(oCode);
        }

        public CodeTableElement<D, C> MatchCode(C oCode)
        {
            // FirstOrDefault is a linear scan, so if two elements share a code the one added first
            // wins. SortOrder plays no part in matching.
            CodeTableElement<D, C> oResult = this.FirstOrDefault(element => element.Code.Equals(oCode));
            
	        Logger.Trace("[CodeTable:MatchCode] oResult=" + StringUtilities.ForceString(oResult, "NULL!!"));

            return oResult;
        }

        public D MatchCodeGetDisplay(C oCode)
        {
	        D oResult;
	        CodeTableElement<D, C> oCodeTableElement;

	        oCodeTableElement = MatchCode(oCode);

	        if (oCodeTableElement != null)
	        {
		        oResult = oCodeTableElement.Display;
	        }
	        else
	        {
		        // A miss gives default(D), so for a CodeTable<string, int> an unknown code returns
		        // null.
		        oResult = default(D);
	        }

	        Logger.Trace("[CodeTable:MatchCodeGetDisplay] oResult=" + StringUtilities.ForceString(oResult));

	        return oResult;
        }

		public CodeTableElement<D, C> MatchDisplay(D oDisplay)
        {
            CodeTableElement<D, C> oResult = this.FirstOrDefault(element => element.Display.Equals(oDisplay));

			Logger.Trace("[CodeTable:MatchDisplay] oResult=" + StringUtilities.ForceString(oResult));

            return oResult;
        }

        public C MatchDisplayGetCode(D oDisplay)
        {
	        C oResult;
	        CodeTableElement<D, C> oCodeTableElement;

	        oCodeTableElement = MatchDisplay(oDisplay);

	        if (oCodeTableElement != null)
	        {
		        oResult = oCodeTableElement.Code;
	        }
	        else
	        {
		        // For int codes an unmatched display returns 0, which looks the same as a real
		        // element whose code is 0.
		        oResult = default(C);
	        }

			Logger.Trace("[CodeTable:MatchDisplayGetCode] oResult=" + StringUtilities.ForceString(oResult));

	        return oResult;
        }
    }

	public class CodeTableElement<D, C>
	{
		/// <summary>
		/// Elements built without a sort order get 0.
		/// </summary>
		public CodeTableElement(D oDisplay, C oCode) : this(oDisplay, oCode, 0)
        {
        }

		public CodeTableElement(D oDisplay, C oCode, int iSortOrder)
		{
			Display = oDisplay;
			Code = oCode;
			SortOrder = iSortOrder;
		}
		
		public D Display
		{
			get;
			protected set;
		}
		
		public C Code
		{
			get;
			protected set;
		}

		/// <summary>
		/// Stored for callers to order by; no lookup in CodeTable reads it.
		/// </summary>
		public int SortOrder
		{
			get;
			protected set;
		}

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
	}
}
