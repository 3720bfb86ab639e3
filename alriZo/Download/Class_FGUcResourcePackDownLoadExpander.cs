/*
 * Pairs a resource pack's id and version with the download expander control shown for it; the
 * control starts as null until one is assigned.
 */
using System.Windows.Controls;
using belraNo;


namespace alriZo.Download
{
    public class Class_FGUcResourcePackDownLoadExpander
    {
        public string StrResourcePackId { get; set; }
        public string StrResourcePackVersion { get; set; }
        public UcResourcePackDownLoadExpander OUcResourcePackDownLoadExpander { get; set; } = null;
    }
}
