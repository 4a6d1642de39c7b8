/*
 * Holds driver login credentials (company, truck, driver and PIN) on top of the shared session
 * credential base. Each field starts as an empty string. Each setter rejects null or too-short
 * input by throwing ArgumentException with a user-facing message, leaving the stored value
 * unchanged. Company needs at least three characters; the others need at least one.
 */
using System;

using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Session.Credentials
{
    public class DriverSessionCredentials : SessionCredentials
    {
        #region Constructors

        public DriverSessionCredentials() : base()
        {
            Logger.Trace("[DriverSessionCredentials:DriverSessionCredentials]");
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// These fields are protected, so a subclass can write them without the setter checks. An
        /// instance whose setters were never called reads back empty strings.
        /// </summary>
        protected string m_sCompany = string.Empty;
        protected string m_sTruck = string.Empty;
        protected string m_sDriver = string.Empty;
        protected string m_sPIN = string.Empty;

        public string Company
        {
            get
            {
                return this.m_sCompany;
            }
            set
            {
                // "AB" throws while "ABC" is accepted. Only length is tested, so three spaces also
                // pass.
                if (value == null || value.Length < 3)
                {
                    throw new ArgumentException("Invalid company.  Please try again.");
                }

                this.m_sCompany = value;
            }
        }
        public string Truck
        {
            get
            {
                return this.m_sTruck;
            }
            set
            {
                if (value == null || value.Length < 1)
                {
                    throw new ArgumentException("Invalid truck.  Please try again.");
                }

                this.m_sTruck = value;
            }
        }
        public string Driver
        {
            get
            {
                return this.m_sDriver;
            }
            set
            {
                if (value == null || value.Length < 1)
                {
                    throw new ArgumentException("Invalid driver.  Please try again.");
                }

                this.m_sDriver = value;
            }
        }
        public string PIN
        {
            get
            {
                return this.m_sPIN;
            }
            set
            {
                // Any non-empty string is accepted, including non-digit characters.
                if (value == null || value.Length < 1)
                {
                    throw new ArgumentException("Invalid PIN.  Please try again.");
                }

                this.m_sPIN = value;
            }
        }

        #endregion Properties
    }
}
