/*
 * Site response type for day pages, adding no members.
 */
namespace Veldavex.Business.Services
{
    public class SiteDayResponse : SiteResponse
    {
    }
}
