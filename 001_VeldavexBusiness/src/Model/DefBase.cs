/*
 * Abstract base shared by model definitions such as LoginDef, RawDataDef and SessionDef.
 */
namespace Veldavex.Business.Model
{
    public abstract class DefBase
    {
        protected DefBase()
        {
        }
    }
}
