using System.Collections.Generic;

using Veldavex.Business.Model;
using Veldavex.Business.Services;
using Veldavex.Business.Transforms;

namespace Veldavex.Business.Parser
{
    /// <summary>
    /// Reads a login page from the amemeber
    /// and inits a login object with essential
    /// data
    /// </summary>
    public class LoginSiteParser : SiteParserBase, ISiteParser
    {
        /// <summary>
        /// Pattern of the form parameter which
        /// contains the id of the login attempt
        /// </summary>
        private const string LoginAttemptIdPattern = "name=\"(?<name>login_attempt_id)\"[\\s]+value=\"(?<value>[^/\"]+)";

        /// <summary>
        /// Pattern of the form parameter which
        /// holds time of the login
        /// </summary>
        private const string LoginTimestampPattern = "name=\"(?<name>amember_login_timestamp)\"[\\s]+value=\"(?<value>[^/\"]+)";

        /// <summary>
        /// Reads the login page
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public object Parse(SiteResponse response)
        {
            // The patterns below capture a field name and its value, and the name group becomes
            // the XML element name that CreateLoginFromXml looks up.
            var data = response.Data;
            var transformManager = TransformManager.Instance;

            // 1. Pre-process the site data
            Preprocessor(data);  // transforms string patterns

            // Both patterns run in one pass, so the resulting XML holds one element per matched
            // hidden field under "data".
            var patterns = new List<string>();
            patterns.Add(LoginAttemptIdPattern);
            patterns.Add(LoginTimestampPattern);
            var xml = transformManager.RegexTransform(data, patterns);  // returns Xml with name and value nodes as all matches
            Postprocessor(xml);

            // 2. Create model
            return CreateLoginFromXml(xml);

        }

        /// <summary>
        /// Creates a login object from xml
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private LoginDef CreateLoginFromXml(XmlDataDef xml)
        {
            var login = new LoginDef();

            // Throws if either hidden field was not matched (no node) or its value is not a whole
            // number that fits in a long.
            login.LoginTimestamp = long.Parse(xml.XmlData.SelectSingleNode("data/amember_login_timestamp").InnerText);
            login.LoginAttemptId = long.Parse(xml.XmlData.SelectSingleNode("data/login_attempt_id").InnerText);

            return login;
        }
      
    }
}
