/*
 * Defines a SOAP header that a client sends with a call, carrying its application id, build
 * version, API version, an optional status with start time, duration, message and type, and a
 * currency ISO code. Each member is a plain get/set property over a private field, with no
 * validation or derived values.
 */
using System;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    /// <summary>
    /// By forcing a custom library for SOAP headers, we can singley handle initialisation of different API
    /// client versions for any operation. This is a temporary measure until ASMX inheritance handles namespaces correctly.
    /// </summary>
    public class ApiSoapHeader : SoapHeader
    {
        private string m_clientApplicationId;
        private string m_clientBuildVersion;

        /// <summary>
        /// ApiVersion equality checks only major and minor, and its isCompatible method also uses
        /// the minimal-version fields carried here.
        /// </summary>
        private ApiVersion m_apiVersion;

        /// <summary>
        /// Nullable, so the header can tell "not sent" (null) apart from a zero time or duration.
        /// </summary>
        private DateTime? m_statusStartTime;
        private int? m_statusDuration;
        private string m_statusMessage;
        private string m_statusType;
        /// <summary>
        /// Stored exactly as received; nothing here checks it against a list of currency codes.
        /// </summary>
        private string m_clientCurrencyISO;

        public string ClientApplicationId
        {
            get { return m_clientApplicationId; }
            set { m_clientApplicationId = value; }
        }

        public string ClientBuildVersion
        {
            get { return m_clientBuildVersion; }
            set { m_clientBuildVersion = value; }
        }

        public ApiVersion ApiVersion
        {
            get { return m_apiVersion; }
            set { m_apiVersion = value; }
        }

        public DateTime? StatusStartTime
        {
            get { return m_statusStartTime; }
            set { m_statusStartTime = value; }
        }

        public int? StatusDuration
        {
            get { return m_statusDuration; }
            set { m_statusDuration = value; }
        }

        public string StatusMessage
        {
            get { return m_statusMessage; }
            set { m_statusMessage = value; }
        }

        public string StatusType
        {
            get { return m_statusType; }
            set { m_statusType = value; }
        }

        public string ClientCurrencyISO
        {
            get { return m_clientCurrencyISO; }
            set { m_clientCurrencyISO = value; }
        }
    }
}
