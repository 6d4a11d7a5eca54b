/*
 * Stand-in for Enterprise Library's Security block (Microsoft.Practices.EnterpriseLibrary.Security):
 * AuthorizationFactory.GetAuthorizationProvider and IAuthorizationProvider.Authorize, deciding from
 * the rules held in the application's config file:
 *
 *   <configSections>
 *     <section name="securityConfiguration"
 *       type="Microsoft.Practices.EnterpriseLibrary.Security.Configuration.SecuritySettings, Microsoft.Practices.EnterpriseLibrary" />
 *   </configSections>
 *   <securityConfiguration defaultAuthorizationInstance="RuleProvider">
 *     <authorizationProviders>
 *       <add name="RuleProvider">
 *         <rules>
 *           <add name="DeleteCustomer" expression="R:Admin OR I:alice" />
 *         </rules>
 *       </add>
 *     </authorizationProviders>
 *   </securityConfiguration>
 *
 * Expressions: I:name (identity), R:role, * (any user), ? (anonymous), NOT, AND, OR, parentheses.
 * An operation without a rule is denied.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Principal;
using System.Xml;

namespace Microsoft.Practices.EnterpriseLibrary.Security
{
    public interface IAuthorizationProvider
    {
        bool Authorize(IPrincipal principal, string context);
    }

    public static class AuthorizationFactory
    {
        public static IAuthorizationProvider GetAuthorizationProvider()
        {
            return GetAuthorizationProvider(null);
        }

        public static IAuthorizationProvider GetAuthorizationProvider(string authorizationProviderName)
        {
            XmlNode section = ConfigurationManager.GetSection("securityConfiguration") as XmlNode;
            if (section == null)
                throw new ConfigurationErrorsException("The securityConfiguration section is missing from the configuration file.");
            if (authorizationProviderName == null && section.Attributes["defaultAuthorizationInstance"] != null)
                authorizationProviderName = section.Attributes["defaultAuthorizationInstance"].Value;
            foreach (XmlNode provider in section.SelectNodes("authorizationProviders/add"))
            {
                if (authorizationProviderName == null || provider.Attributes["name"].Value == authorizationProviderName)
                {
                    Dictionary<string, string> rules = new Dictionary<string, string>();
                    foreach (XmlNode rule in provider.SelectNodes("rules/add"))
                        rules[rule.Attributes["name"].Value] = rule.Attributes["expression"].Value;
                    return new AuthorizationRuleProvider(rules);
                }
            }
            throw new ConfigurationErrorsException("Authorization provider '" + authorizationProviderName + "' is not configured.");
        }
    }

    public class AuthorizationRuleProvider : IAuthorizationProvider
    {
        private readonly Dictionary<string, string> _rules;

        public AuthorizationRuleProvider(Dictionary<string, string> rules)
        {
            _rules = rules;
        }

        public bool Authorize(IPrincipal principal, string context)
        {
            string expression;
            // A null principal, a null context or a context with no rule gives false in this stub.
            // Enterprise Library's rule provider instead throws ArgumentNullException for a null
            // principal or an empty rule name, and InvalidOperationException for a rule name it
            // does not find.
            if (principal == null || context == null || !_rules.TryGetValue(context, out expression))
                return false;
            return new RuleExpression(expression, principal).Evaluate();
        }
    }

    /// <summary>Recursive-descent evaluator: or := and {OR and}; and := not {AND not}; not := NOT not | atom.</summary>
    internal class RuleExpression
    {
        private readonly List<string> _tokens = new List<string>();
        private readonly IPrincipal _principal;
        private int _pos;

        public RuleExpression(string expression, IPrincipal principal)
        {
            _principal = principal;
            foreach (string part in expression.Replace("(", " ( ").Replace(")", " ) ").Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                _tokens.Add(part);
        }

        public bool Evaluate()
        {
            bool result = Or();
            if (_pos != _tokens.Count)
                throw new FormatException("Unexpected '" + _tokens[_pos] + "' in authorization rule.");
            return result;
        }

        private bool Is(string word)
        {
            if (_pos < _tokens.Count && string.Equals(_tokens[_pos], word, StringComparison.OrdinalIgnoreCase))
            {
                _pos++;
                return true;
            }
            return false;
        }

        private bool Or()
        {
            bool result = And();
            while (Is("OR"))
                result = And() | result;
            return result;
        }

        private bool And()
        {
            bool result = Not();
            while (Is("AND"))
                result = Not() & result;
            return result;
        }

        private bool Not()
        {
            if (Is("NOT"))
                return !Not();
            if (Is("("))
            {
                bool result = Or();
                if (!Is(")"))
                    throw new FormatException("Missing ')' in authorization rule.");
                return result;
            }
            if (_pos >= _tokens.Count)
                throw new FormatException("Incomplete authorization rule.");
            string atom = _tokens[_pos++];
            if (atom == "*")
                return true;
            if (atom == "?")
                return !_principal.Identity.IsAuthenticated;
            if (atom.StartsWith("I:", StringComparison.OrdinalIgnoreCase))
                return string.Equals(_principal.Identity.Name, atom.Substring(2), StringComparison.OrdinalIgnoreCase);
            if (atom.StartsWith("R:", StringComparison.OrdinalIgnoreCase))
                return _principal.IsInRole(atom.Substring(2));
            throw new FormatException("Unknown term '" + atom + "' in authorization rule.");
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Security.Configuration
{
    /// <summary>Section handler for securityConfiguration: hands the section's XML to the factory.</summary>
    public class SecuritySettings : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return section;
        }
    }
}
