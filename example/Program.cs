/*
 * Builds a CConfig and a CTestObj from the Property=Value arguments, then runs the one
 * CCheckProcess check that the first argument names. Only the status check returns a value, which
 * is printed; the others report through the log and their alerts.
 */
using System;
using System.Reflection;
using RoboFaxCtrl.BP;
using RoboObj;

namespace RoboFaxCtrl.Example
{
    /// <summary>
    /// Runs one check: Example.exe filedrop|email|status|details Property=Value ..., where each
    /// property is one of CConfig or CTestObj. The log goes to the console.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure();
            CConfig config = new CConfig();
            CTestObj test = new CTestObj();
            for (int i = 1; i < args.Length; i++)
            {
                // The limit of 2 keeps any further '=' in the value, so "Argument=a=b" gives the
                // name Argument and the value "a=b". An argument with no '=' has no pair[1] and
                // throws.
                string[] pair = args[i].Split(new char[] { '=' }, 2);
                // A name that CConfig has as a property goes to config and any other name goes to
                // test, so a name that both types have is set on config only.
                object target = typeof(CConfig).GetProperty(pair[0]) != null ? (object)config : test;
                PropertyInfo property = target.GetType().GetProperty(pair[0]);
                // Convert.ChangeType turns the text into the property's type, e.g. "25" into 25
                // for an int property.
                property.SetValue(target, Convert.ChangeType(pair[1], property.PropertyType));
            }
            CCheckProcess check = new CCheckProcess();
            // With no arguments at all, the usage line is printed.
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "filedrop": check.CheckFileDrop(test, config); break;
                case "email": check.CheckEmailAccount(test, config); break;
                case "status": Console.WriteLine("status: {0}", check.CheckMessageStatus(test, config)); break;
                case "details": check.CheckMessageDetails(test, config); break;
                default: Console.WriteLine("usage: Example.exe filedrop|email|status|details Property=Value ..."); break;
            }
        }
    }
}
