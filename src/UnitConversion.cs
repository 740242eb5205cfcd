/*
 * Static conversions for distances between inch, centimeter, meter and a "unity" unit, and for
 * times between seconds, minutes and hours. Each public Convert method returns the value unchanged
 * when the units match. Otherwise it switches on the source unit and calls a helper that switches
 * on the target. Unity-unit conversions pass through inches at 2.56 unity per inch, and helpers
 * return the input unchanged for an unmatched target.
 */
using UnityEngine;

public class UnitConversion
{
	#region Unit Conversions

	public enum DistanceUnit {inch, centimeter, meter, unity};
	public enum TimeUnit {second, minute, hour};

	#region Distances

	public static float ConvertDistanceUnit (float value, DistanceUnit fromUnit, DistanceUnit toUnit) //Calculation to convert a distance from one unit to another
	{
		if (fromUnit == toUnit) //Value is already correct
			return value;

		switch (fromUnit)
		{
		case DistanceUnit.centimeter:
			return FromCentimeterConversion (value, toUnit);
		case DistanceUnit.inch:
			return FromInchConversion (value, toUnit);
		case DistanceUnit.meter:
			return FromMeterConversion (value, toUnit);
		case DistanceUnit.unity:
			return FromUnityConversion (value, toUnit);
		default:
			// Reached only for a value outside the enum, such as a cast integer; it returns 0
			// rather than throwing.
			return 0.0f;
		}
	}

	static float FromInchConversion(float value, DistanceUnit toUnit)
	{
		switch (toUnit)
		{
		case DistanceUnit.centimeter:
			return value * 2.54f;
		case DistanceUnit.meter:
			return value * 0.0254f;
		case DistanceUnit.unity:
			// For example, 10 inches gives 25.6 unity.
			return value * 2.56f;
		default:
			return value;
		}
	}

	static float FromMeterConversion(float value, DistanceUnit toUnit)
	{
		switch (toUnit)
		{
		case DistanceUnit.centimeter:
			return value * 100f;
		case DistanceUnit.inch:
			return value / 0.0254f;
		case DistanceUnit.unity:
			// Goes through inches: 1 m / 0.0254 ≈ 39.37 in, × 2.56 ≈ 100.79 unity.
			return value / 0.0254f * 2.56f;
		default:
			return value;
		}
	}

	static float FromCentimeterConversion(float value, DistanceUnit toUnit)
	{
		switch (toUnit)
		{
		case DistanceUnit.inch:
			return value / 2.54f;
		case DistanceUnit.meter:
			return value / 100f;
		case DistanceUnit.unity:
			// For example, 2.54 cm is 1 inch, which gives 2.56 unity.
			return value / 2.54f * 2.56f;
		default:
			return value;
		}
	}

	static float FromUnityConversion(float value, DistanceUnit toUnit)
	{
		switch (toUnit)
		{
		case DistanceUnit.inch:
			return value / 2.56f;
		case DistanceUnit.meter:
			// Converts to inches first, then to meters: 256 unity gives 100 in, then 2.54 m. There
			// is no loop, because the inner call returns directly and the inch conversion never
			// comes back here.
			return ConvertDistanceUnit (FromUnityConversion (value, DistanceUnit.inch), DistanceUnit.inch, DistanceUnit.meter);
		case DistanceUnit.centimeter:
			return ConvertDistanceUnit (FromUnityConversion (value, DistanceUnit.inch), DistanceUnit.inch, DistanceUnit.centimeter);
		default:
			return value;
		}
	}

	#endregion

	#region Time

	public static float ConvertTimeUnit (float value, TimeUnit fromUnit, TimeUnit toUnit) //Calculation to convert a time from one unit to another
	{
		if (fromUnit == toUnit) //Value is already correct
			return value;

		switch (fromUnit)
		{
		case TimeUnit.second:
			return FromSecondConversion (value, toUnit);
		case TimeUnit.minute:
			return FromMinuteConversion (value, toUnit);
		case TimeUnit.hour:
			return FromHourConversion (value, toUnit);
		default:
			return 0.0f;
		}
	}

	static float FromSecondConversion(float value, TimeUnit toUnit)
	{
		switch (toUnit)
		{
		case TimeUnit.minute:
			// The value is a float, so the division is not integer division; 90 s gives 1.5 min.
			return value / 60;
		case TimeUnit.hour:
			// For example, 5400 s gives 1.5 h.
			return value / 3600;
		default:
			return value;
		}
	}

	static float FromMinuteConversion(float value, TimeUnit toUnit)
	{
		switch (toUnit)
		{
		case TimeUnit.second:
			return value * 60;
		case TimeUnit.hour:
			return value / 60;
		default:
			return value;
		}
	}

	static float FromHourConversion(float value, TimeUnit toUnit)
	{
		switch (toUnit)
		{
		case TimeUnit.second:
			// For example, 1.5 h gives 5400 s.
			return value * 3600;
		case TimeUnit.minute:
			return value * 60;
		default:
			return value;
		}
	}

	#endregion

	#endregion

}
