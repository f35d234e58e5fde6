// Stands in for FFImageLoading.Forms.EmbeddedResourceImageSource (package not served here): an image held
// as an embedded resource, named "resource://Resource.Name" (optionally "?assembly=AssemblyName"). It is a
// StreamImageSource whose stream is that resource.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class EmbeddedResourceImageSource : StreamImageSource
    {
        public EmbeddedResourceImageSource(Uri uri)
        {
            Uri = uri;
            Stream = cancellationToken => Task.FromResult(OpenResource());
        }

        public Uri Uri { get; }

        /// <summary>
        /// The resource name: the URI's text without "resource://" and without its query.
        /// </summary>
        string ResourceName()
        {
            var name = Uri.OriginalString.Substring("resource://".Length);
            var query = name.IndexOf('?');
            return query < 0 ? name : name.Substring(0, query);
        }

        /// <summary>
        /// The named assembly, else the first loaded assembly holding the resource; null when none has it.
        /// </summary>
        Stream OpenResource()
        {
            var name = ResourceName();
            var assemblyName = Uri.OriginalString.Split(new[] { "?assembly=" }, StringSplitOptions.None).Skip(1).FirstOrDefault();
            var assemblies = assemblyName != null
                ? new[] { Assembly.Load(new AssemblyName(Uri.UnescapeDataString(assemblyName))) }
                : AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();

            foreach (var assembly in assemblies)
            {
                var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (resourceName != null)
                    return assembly.GetManifestResourceStream(resourceName);
            }

            return null;
        }
    }
}
