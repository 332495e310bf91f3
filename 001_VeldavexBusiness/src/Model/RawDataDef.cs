/*
 * Wraps page text, either as fetched or after HTML normalization.
 */
namespace Veldavex.Business.Model
{
    public class RawDataDef : DefBase
    {
        public RawDataDef(string rawData)
        {
            RawData = rawData;
        }
        
        public string RawData { get; set; }
    }
}
