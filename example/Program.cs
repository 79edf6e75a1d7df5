using System;

using LANBETRO.Cooperation.Utility;

namespace LANBETRO.Example
{
    /// <summary>
    /// Hostitel místo COM+: vytvoří XmlTool a předá mu sedm argumentů příkazové řádky.
    /// Stands in for the COM+ host: creates XmlTool and passes it the seven command-line arguments.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Arguments: input, output, certificate path, password, store name, schema, schema namespace ("" when not used).
        /// </summary>
        /// <returns>Status code of XmlTool.SignXml.</returns>
        public static int Main(string[] args)
        {
            // Every argument is positional, so unused ones must still be passed as an empty string
            // rather than left out.
            if (args.Length != 7)
            {
                Console.Error.WriteLine("Usage: Example input.xml output.xml cert.pfx password storeName schema.xsd schemaNamespace");
                return -1;
            }

            int status = new XmlTool().SignXml(args[0], args[1], args[2], args[3], args[4], args[5], args[6]);
            // The status is printed as well as returned, so callers that ignore the exit code
            // still see it.
            Console.WriteLine(status);
            return status;
        }
    }
}
