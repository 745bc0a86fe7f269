// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
namespace GALREVAN.Framework.Common.Configs
{
    public class DBSettings
    {
        public string ConnectionString { get; set; }
    }
}
