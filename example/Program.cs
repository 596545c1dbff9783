/*
 * Runs one of three commands chosen by the argument count and first word: encrypt or decrypt text
 * with a key through Encryption, or apply the dynamic configuration for one URL and print the
 * chosen environment, every app setting and every connection string. Returns 0 on success. Returns
 * 1 when any exception is thrown, printing only its message. Returns 2 with a usage line for any
 * other argument shape.
 */
#region

using System;
using System.Configuration;
using System.IO;
using System.Web;
using LannoVel.RallaRa;
using NORSAREL.Web.DynamicConfiguration;

#endregion

namespace Example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length == 3 && args[0] == "encrypt")
                {
                    // Arguments come as KEY then TEXT, but Encryption takes the text first, hence
                    // the swapped indexes.
                    Console.WriteLine(Encryption.Encrypt(args[2], args[1]));
                }
                else if (args.Length == 3 && args[0] == "decrypt")
                {
                    Console.WriteLine(Encryption.Decrypt(args[2], args[1]));
                }
                else if (args.Length == 1)
                {
                    var context = new HttpContext(new HttpRequest("", args[0], ""), new HttpResponse(TextWriter.Null));
                    var manager = DynamicConfigurationManager.Instance;
                    // Subscribed before ApplyConfiguration so the event raised while applying is
                    // printed.
                    manager.BaseConfigurationCompleted += (sender, e) => Console.WriteLine("BaseConfigurationCompleted");
                    manager.ApplyConfiguration(context);

                    Console.WriteLine("environment: " + manager.EnvironmentName);
                    foreach (string key in ConfigurationManager.AppSettings)
                    {
                        Console.WriteLine(key + "=" + ConfigurationManager.AppSettings[key]);
                    }
                    foreach (ConnectionStringSettings connectionString in ConfigurationManager.ConnectionStrings)
                    {
                        Console.WriteLine(connectionString.Name + "=" + connectionString.ConnectionString);
                    }
                }
                else
                {
                    Console.Error.WriteLine("usage: Example.exe URL | encrypt KEY TEXT | decrypt KEY TEXT");
                    return 2;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
