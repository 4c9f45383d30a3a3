/*
 * Debug-only trace hooks with a severity enum. Conditional("DEBUG") drops every call to both Trace
 * overloads, arguments included, from builds without the DEBUG symbol.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace LorlaRa.Client.Helpers
{
    public class PxDebug
    {
        public enum PxTraceLevel
        {
            Diagnostic,
            Warning,
            Error,
            Exception,
        }

        [Conditional("DEBUG")]
        public static void Trace(string message, params Object[] args)
        {
            
        }

        [Conditional("DEBUG")]
        public static void Trace(PxTraceLevel level, string message, params object[] args)
        {
            // Example: Warning and "x" give "Warning => x".
            string what = string.Format("{0} => {1}", level, message);
          
        }
    }

    
}
