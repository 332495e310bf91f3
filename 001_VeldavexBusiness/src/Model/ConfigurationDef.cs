/*
 * Settings object saved and loaded by ConfigurationManager, holding the CheckVersion flag.
 */
namespace Veldavex.Business.Model
{
    public class ConfigurationDef : DefBase
    {
        public bool CheckVersion
        {
            get;
            set;
        }
    }
}
