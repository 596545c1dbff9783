/*
 * Checks that DynamicConfigurationManager picks an environment and overlays its settings on the
 * base configuration. Each case writes its own Web.config into a fresh directory and copies every
 * DLL from the test output into its bin. It then hosts a Runner there through ApplicationHost, so
 * the manager singleton and ConfigurationManager in that app domain see only that case's file.
 * Runner.Apply returns one pipe-joined string that the tests compare whole. IsConfigurationApplied
 * is read afterwards through the same cross-domain proxy.
 */
#region

using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Hosting;
using NORSAREL.Web.DynamicConfiguration;
using Xunit;

#endregion

namespace Tests
{
    // Runs in an ASP.NET app domain of its own, where the manager reads that case's Web.config.
    public class Runner : MarshalByRefObject
    {
        /// <summary>
        /// Set by the BaseConfigurationCompleted handler, so the returned string shows whether the
        /// event fired during ApplyConfiguration.
        /// </summary>
        private bool isCompleted;

        public string Apply(string url)
        {
            var manager = DynamicConfigurationManager.Instance;
            manager.BaseConfigurationCompleted += (sender, e) => isCompleted = true;
            // A null URL leaves the context null, so the manager must choose the environment
            // without a request, as the machine-name case needs.
            HttpContext httpContext = null;
            if (url != null)
                httpContext = new HttpContext(new HttpRequest("", url, ""), new HttpResponse(TextWriter.Null));
            manager.ApplyConfiguration(httpContext);
            // For example the staging case yields Staging|True|staging|Server=staging; the bool
            // joins as True or False.
            return string.Join("|", manager.EnvironmentName, isCompleted, ConfigurationManager.AppSettings["Greeting"],
                ConfigurationManager.ConnectionStrings["Main"].ConnectionString);
        }

        public bool IsConfigurationApplied
        {
            get { return DynamicConfigurationManager.Instance.IsConfigurationApplied; }
        }
    }

    public class DynamicConfigurationManagerTests
    {
        /// <summary>
        /// The {0} slot takes each case's environment element; the Other environment matches none
        /// of the tests' URLs or machine, so selection has to pick among several.
        /// </summary>
        private const string WebConfig = @"<configuration>
  <configSections>
    <section name='dynamicConfiguration' type='NORSAREL.Web.DynamicConfiguration.DynamicConfigurationSection, NORSAREL.Web.DynamicConfiguration' />
  </configSections>
  <appSettings><add key='Greeting' value='base' /></appSettings>
  <connectionStrings><add name='Main' connectionString='Server=base' /></connectionStrings>
  <dynamicConfiguration>
    <environment name='Other'><sites><site url='other.example.com' /></sites></environment>
    {0}
  </dynamicConfiguration>
</configuration>";

        private static Runner CreateRunner(string environment)
        {
            var outputDir = AppDomain.CurrentDomain.BaseDirectory;
            // A GUID folder per case keeps app domains from sharing a Web.config, and bin gets the
            // DLLs so the hosted domain can load Runner and the manager.
            var dir = Path.Combine(outputDir, "sites", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            File.WriteAllText(Path.Combine(dir, "Web.config"), string.Format(WebConfig, environment));
            foreach (var file in Directory.GetFiles(outputDir, "*.dll"))
            {
                File.Copy(file, Path.Combine(dir, "bin", Path.GetFileName(file)));
            }
            return (Runner)ApplicationHost.CreateApplicationHost(typeof(Runner), "/", dir);
        }

        [Fact]
        public void AppliesTheEnvironmentOfTheRequestsHost()
        {
            // The site is written in mixed case while the request host is lower case, so the
            // expected result shows host matching ignores case.
            var runner = CreateRunner(@"<environment name='Staging'><sites><site url='Staging.Example.com' /></sites>
                <appSettings><add key='Greeting' value='staging' /></appSettings>
                <connectionStrings><add name='Main' connectionString='Server=staging' /></connectionStrings></environment>");

            Assert.Equal("Staging|True|staging|Server=staging", runner.Apply("http://staging.example.com/page"));
            Assert.True(runner.IsConfigurationApplied);
        }

        [Fact]
        public void AppliesTheEnvironmentOfThisMachineWithoutAnHttpContext()
        {
            // The machine name is upper-cased and no connection string is overridden, so Main
            // keeps its base value.
            var runner = CreateRunner(string.Format(@"<environment name='Build'><machines><machine name='{0}' /></machines>
                <appSettings><add key='Greeting' value='build' /></appSettings></environment>", Environment.MachineName.ToUpperInvariant()));

            Assert.Equal("Build|True|build|Server=base", runner.Apply(null));
        }

        /// <summary>
        /// An unknown host must throw ApplicationException, and an override whose key or name is
        /// absent from the base section must throw InvalidOperationException; in each case nothing
        /// counts as applied.
        /// </summary>
        [Theory]
        [InlineData(typeof(ApplicationException), "http://unknown.example.com/", "")]
        [InlineData(typeof(InvalidOperationException), "http://staging.example.com/", "<appSettings><add key='Undeclared' value='x' /></appSettings>")]
        [InlineData(typeof(InvalidOperationException), "http://staging.example.com/", "<connectionStrings><add name='Undeclared' connectionString='x' /></connectionStrings>")]
        public void RefusesAMissingEnvironmentAndUndeclaredOverrides(Type exceptionType, string url, string overrides)
        {
            var runner = CreateRunner("<environment name='Staging'><sites><site url='staging.example.com' /></sites>" + overrides + "</environment>");

            Assert.Throws(exceptionType, () => runner.Apply(url));
            Assert.False(runner.IsConfigurationApplied);
        }
    }
}
