/*
 * Holds username and password credentials on top of the session credential base. Both start as
 * empty strings. Each setter throws ArgumentException with a user-facing message for null or empty
 * input and keeps the previous value.
 */
using System;

using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Session.Credentials
{
    public class UserSessionCredentials : SessionCredentials
    {
        #region Constructors

        public UserSessionCredentials() : base()
        {
            Logger.Trace("[UserSessionCredentials:UserSessionCredentials]");
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Protected, so subclasses can read or write these without the setter checks. An untouched
        /// instance reports empty strings rather than null.
        /// </summary>
        protected string m_sUsername = string.Empty;
        protected string m_sPassword = string.Empty;

        public string Username
        {
            get
            {
                return this.m_sUsername;
            }
            set
            {
                // Only length is tested, so a single space is accepted.
                if (value == null || value.Length < 1)
                {
                    throw new ArgumentException("Invalid username.  Please try again.");
                }

                this.m_sUsername = value;
            }
        }
        public string Password
        {
            get
            {
                return this.m_sPassword;
            }
            set
            {
                if (value == null || value.Length < 1)
                {
                    throw new ArgumentException("Invalid password.  Please try again.");
                }

                this.m_sPassword = value;
            }
        }

        #endregion Properties
    }
}
