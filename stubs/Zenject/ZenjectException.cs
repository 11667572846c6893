// Stand-in for Zenject.ZenjectException (Zenject / Extenject): thrown when a binding or an
// injection cannot be carried out.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message)
            : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
