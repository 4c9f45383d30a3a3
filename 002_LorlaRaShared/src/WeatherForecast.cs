/*
 * Holds one day's forecast in Celsius and derives the Fahrenheit value from it.
 */
using System;

namespace LorlaRa.Shared
{
    public class WeatherForecast
    {
        public DateTime Date { get; set; }

        public int TemperatureC { get; set; }

        public string? Summary { get; set; }

        /// <summary>
        /// For 20 C: 20 / 0.5556 ≈ 35.99, which is truncated to 35, and adding 32 gives 67.
        /// </summary>
        public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);
    }
}
