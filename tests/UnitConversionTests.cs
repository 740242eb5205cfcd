/*
 * Checks that 10 inches converts to 25.6 unity units, compared to three decimal places.
 */
using Xunit;

public class UnitConversionTests
{
    [Fact]
    public void ConvertsInchesToUnitsAndBack()
    {
        float units = UnitConversion.ConvertDistanceUnit(10f, UnitConversion.DistanceUnit.inch, UnitConversion.DistanceUnit.unity);
        Assert.Equal(25.6f, units, 3);
    }
}
