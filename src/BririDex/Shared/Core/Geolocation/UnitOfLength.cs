/*
 * Converts a distance in miles to another unit by multiplying by a fixed factor; the private
 * constructor limits instances to the four shared static ones.
 */
namespace BririDex.Shared.Core.Geolocation
{
    public class UnitOfLength
    {
        public static UnitOfLength Meters = new UnitOfLength(1609.344);
        public static UnitOfLength Kilometers = new UnitOfLength(1.609344);                    
        public static UnitOfLength NauticalMiles = new UnitOfLength(0.8684);    
        public static UnitOfLength Miles = new UnitOfLength(1.0);        

        private readonly double _fromMilesFactor;

        private UnitOfLength(double fromMilesFactor)
        {            
            _fromMilesFactor = fromMilesFactor;
        }

        public double ConvertFromMiles(double input)
        {
            // For example, 2 miles with Kilometers gives 2 × 1.609344 = 3.218688.
            return input * _fromMilesFactor;
        }        
    }
}
