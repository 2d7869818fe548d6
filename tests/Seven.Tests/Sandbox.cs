using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seven.Tests
{
    /// <summary>
    /// Runs a test body as one run of the app process: the app, the stand-ins and this test assembly
    /// are loaded afresh into their own load context, so every static starts anew, and the data
    /// root (SEVEN_DATA_ROOT) is a folder of the test's own. Pass the same folder again to launch
    /// the app a second time on the data the first run left.
    /// </summary>
    public static class Sandbox
    {
        private static readonly string[] Isolated =
        {
            "Seven", "Seven.Tests", "Windows", "Libraries", "BucketServer", "GalaSoft.MvvmLight",
            "GalaSoft.MvvmLight.Extras", "GalaSoft.MvvmLight.Platform", "CommonServiceLocator", "AWSSDK.Core", "AWSSDK.S3",
        };

        public static string NewDataRoot()
        {
            return Directory.CreateTempSubdirectory("seven-test-").FullName;
        }

        /// <summary>Runs <paramref name="body"/>, a lambda that captures nothing, in a fresh app process.</summary>
        public static string Run(Action body, string dataRoot = null)
        {
            dataRoot ??= NewDataRoot();
            Environment.SetEnvironmentVariable("SEVEN_DATA_ROOT", dataRoot);
            var context = new RunContext();
            Assembly tests = context.LoadFromAssemblyName(typeof(Sandbox).Assembly.GetName());
            MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
            object target = method.IsStatic ? null : method.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public).GetValue(null);
            Type phone = context.LoadFromAssemblyName(new AssemblyName("Windows")).GetType("StandIn.Phone");
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                phone.GetMethod("Exit").Invoke(null, null);
            }
            return dataRoot;
        }

        private sealed class RunContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return Array.IndexOf(Isolated, name.Name) >= 0 && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
