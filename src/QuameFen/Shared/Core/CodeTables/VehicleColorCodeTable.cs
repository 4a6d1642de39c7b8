using BririDex.Shared.Core.CodeTables;
using System;

namespace QuameFen.Shared.Core.CodeTables
{
    /// <summary>
    /// Common vehicle colours in alphabetical order; the display name is also the code stored on
    /// the violation.
    /// </summary>
    public class VehicleColorCodeTable : CodeTable<string, string>
    {
        #region Constructors

        public VehicleColorCodeTable(bool bIncludeEmptyFirstItem = false)
        {
            // An empty code means no colour was picked, as with the state table.
            if (bIncludeEmptyFirstItem)
            {
                Add(new CodeTableElement<string, string>(" <Color> ", String.Empty, -1));
            }
            Add(new CodeTableElement<string, string>("Black", "Black"));
            Add(new CodeTableElement<string, string>("Blue", "Blue"));
            Add(new CodeTableElement<string, string>("Brown", "Brown"));
            Add(new CodeTableElement<string, string>("Gold", "Gold"));
            Add(new CodeTableElement<string, string>("Gray", "Gray"));
            Add(new CodeTableElement<string, string>("Green", "Green"));
            Add(new CodeTableElement<string, string>("Maroon", "Maroon"));
            Add(new CodeTableElement<string, string>("Orange", "Orange"));
            Add(new CodeTableElement<string, string>("Purple", "Purple"));
            Add(new CodeTableElement<string, string>("Red", "Red"));
            Add(new CodeTableElement<string, string>("Silver", "Silver"));
            Add(new CodeTableElement<string, string>("Tan", "Tan"));
            Add(new CodeTableElement<string, string>("White", "White"));
            Add(new CodeTableElement<string, string>("Yellow", "Yellow"));
        }

        #endregion
    }
}
