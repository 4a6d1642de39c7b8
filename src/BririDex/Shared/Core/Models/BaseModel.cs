/*
 * Base class for models whose ToString hands the instance itself to StringUtilities.GetProperties
 * for its text.
 */
#region

using BririDex.Shared.Core.Utilities;
using System;

#endregion

namespace BririDex.Shared.Core.Models {
	public class BaseModel {
    #region Constructors

    public BaseModel() {
		}
		#endregion
    #region Overrides of Object

    public override string ToString() {
			return StringUtilities.GetProperties(this);
		}
    #endregion
	}
}
