// Stand-in for QFSW.QC.CommandPrefixAttribute (Quantum Console): marks a class whose console
// commands get a name prefix. A marker only: no commands are registered.
using System;

namespace QFSW.QC
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true, Inherited = false)]
    public sealed class CommandPrefixAttribute : Attribute
    {
        public CommandPrefixAttribute(string prefix = "")
        {
        }
    }
}
