/*
 * Holds the production and test host base addresses, plus RANGER_HOST, which is set to the same
 * address as the test host.
 */
namespace QuameFen.Shared.Core.App {
    public class Constants {
        public const string RANGER_HOST_PRODUCTION = "https://www.towing-portal.example/";
        public const string RANGER_HOST_TEST = "https://test.towing-portal.example/";
        public const string RANGER_HOST = "https://test.towing-portal.example/";
    }
}
