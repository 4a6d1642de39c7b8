/*
 * Fills a CodeTable with the 50 US states, each pairing the full state name with its two-letter
 * postal code. Callers can ask for an extra placeholder entry ahead of the states for pickers that
 * need an unselected choice. All entries are added in the constructor, so the table is complete as
 * soon as it is constructed.
 */
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using System;

namespace QuameFen.Shared.Core.CodeTables
{
    /// <summary>
    /// Both type arguments are string: the first value of each element is the display name, the
    /// second the postal code.
    /// </summary>
    public class StateCodeTable : CodeTable<string, string>
    {
        #region Constructors

        /// <summary>
        /// The entries are added in the order written here, with the optional placeholder added
        /// before any state.
        /// </summary>
        public StateCodeTable(bool bIncludeEmptyFirstItem = false)
        {
            // The placeholder uses an empty code, so a selection of it can be told apart from any
            // real state code, and it takes the three-argument constructor with -1.
            if (bIncludeEmptyFirstItem)
            {
                Add(new CodeTableElement<string, string>(" <State> ", String.Empty, -1));
            }
            // States are added alphabetically by full name; codes do not follow the same order, as
            // Alaska "AK" comes before Arizona "AZ" and Arkansas "AR".
            Add(new CodeTableElement<string, string>("Alabama", "AL"));
            Add(new CodeTableElement<string, string>("Alaska", "AK"));
            Add(new CodeTableElement<string, string>("Arizona", "AZ"));
            Add(new CodeTableElement<string, string>("Arkansas", "AR"));
            Add(new CodeTableElement<string, string>("California", "CA"));
            Add(new CodeTableElement<string, string>("Colorado", "CO"));
            Add(new CodeTableElement<string, string>("Connecticut", "CT"));
            Add(new CodeTableElement<string, string>("Delaware", "DE"));
            Add(new CodeTableElement<string, string>("Florida", "FL"));
            Add(new CodeTableElement<string, string>("Georgia", "GA"));
            Add(new CodeTableElement<string, string>("Hawaii", "HI"));
            Add(new CodeTableElement<string, string>("Idaho", "ID"));
            Add(new CodeTableElement<string, string>("Illinois", "IL"));
            Add(new CodeTableElement<string, string>("Indiana", "IN"));
            Add(new CodeTableElement<string, string>("Iowa", "IA"));
            Add(new CodeTableElement<string, string>("Kansas", "KS"));
            Add(new CodeTableElement<string, string>("Kentucky", "KY"));
            Add(new CodeTableElement<string, string>("Louisiana", "LA"));
            Add(new CodeTableElement<string, string>("Maine", "ME"));
            Add(new CodeTableElement<string, string>("Maryland", "MD"));
            Add(new CodeTableElement<string, string>("Massachusetts", "MA"));
            Add(new CodeTableElement<string, string>("Michigan", "MI"));
            Add(new CodeTableElement<string, string>("Minnesota", "MN"));
            Add(new CodeTableElement<string, string>("Mississippi", "MS"));
            Add(new CodeTableElement<string, string>("Missouri", "MO"));
            Add(new CodeTableElement<string, string>("Montana", "MT"));
            Add(new CodeTableElement<string, string>("Nebraska", "NE"));
            Add(new CodeTableElement<string, string>("Nevada", "NV"));
            // Names may hold spaces, as in New Hampshire, while every code stays two uppercase
            // letters.
            Add(new CodeTableElement<string, string>("New Hampshire", "NH"));
            Add(new CodeTableElement<string, string>("New Jersey", "NJ"));
            Add(new CodeTableElement<string, string>("New Mexico", "NM"));
            Add(new CodeTableElement<string, string>("New York", "NY"));
            Add(new CodeTableElement<string, string>("North Carolina", "NC"));
            Add(new CodeTableElement<string, string>("North Dakota", "ND"));
            Add(new CodeTableElement<string, string>("Ohio", "OH"));
            Add(new CodeTableElement<string, string>("Oklahoma", "OK"));
            Add(new CodeTableElement<string, string>("Oregon", "OR"));
            Add(new CodeTableElement<string, string>("Pennsylvania", "PA"));
            Add(new CodeTableElement<string, string>("Rhode Island", "RI"));
            Add(new CodeTableElement<string, string>("South Carolina", "SC"));
            Add(new CodeTableElement<string, string>("South Dakota", "SD"));
            Add(new CodeTableElement<string, string>("Tennessee", "TN"));
            Add(new CodeTableElement<string, string>("Texas", "TX"));
            Add(new CodeTableElement<string, string>("Utah", "UT"));
            Add(new CodeTableElement<string, string>("Vermont", "VT"));
            Add(new CodeTableElement<string, string>("Virginia", "VA"));
            Add(new CodeTableElement<string, string>("Washington", "WA"));
            Add(new CodeTableElement<string, string>("West Virginia", "WV"));
            Add(new CodeTableElement<string, string>("Wisconsin", "WI"));
            // Only the 50 states are listed; the District of Columbia and the territories have no
            // entries.
            Add(new CodeTableElement<string, string>("Wyoming", "WY"));
        }

        #endregion
    }
}
