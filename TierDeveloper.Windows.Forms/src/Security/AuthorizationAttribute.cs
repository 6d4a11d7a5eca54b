using System;

namespace TierDeveloper.Windows.Forms.Security
{
    /// <summary>
    /// Marks a form's command control field with the operation name that the Enterprise Library
    /// authorization provider must grant before the form managers enable the command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class AuthorizationAttribute : Attribute
    {
        private string _operationName;

        public AuthorizationAttribute(string operationName)
        {
            _operationName = operationName;
        }

        public string OperationName
        {
            get { return _operationName; }
        }
    }
}
