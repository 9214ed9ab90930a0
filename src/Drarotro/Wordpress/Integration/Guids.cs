/*
 * Holds GUID string constants for the assembly and the integration service.
 */
namespace Drarotro.Wordpress.Integration
{
    public static class Guids
    {
        public const string Assembly = "2A39D521-A754-4FDA-8671-A44A0B58AF06";
        public const string ServiceIntegration = "050883C4-2497-4E79-8B7F-D8C33FA92766";
    }
}
