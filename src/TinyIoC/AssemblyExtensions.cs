using System;
using System.Linq;
using System.IO;
using System.Reflection;

namespace TinyIoC
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Never throws for these three exceptions. It returns an empty array, or, for a partial
        /// load failure, only the types that loaded, with the null entries filtered out.
        /// </summary>
        public static Type[] SafeGetTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (FileNotFoundException)
            {
                // Gracefully handle this exception (which is unrecoverable)
                return new Type[] { };
            }
            catch (NotSupportedException)
            {
                // Gracefully handle this exception, this sometimes happens
                // if the assembly is dynamic (and is unloaded)
                return new Type[] { };
            }
            catch (ReflectionTypeLoadException e)
            {
                // We can handle getting back some types from this exception
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
