/*
 * Checks that the converter found for ViewTypeEs is RecipeViewTypeConverter, which turns a member
 * into its display text and back and also accepts an integer, while text that names no member is
 * handed on to the base converter, which throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Xunit;

namespace Siemens.Welrator.Hmi.Utah.Recipe.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void ViewTypeConvertsToItsDisplayTextAndBack()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ViewTypeEs));

            string text = converter.ConvertToString(null, CultureInfo.InvariantCulture, ViewTypeEs.DataChange);

            Assert.IsType<RecipeViewTypeConverter>(converter);
            Assert.Equal("Data change", text);
            Assert.Equal(ViewTypeEs.DataChange, converter.ConvertFrom(null, CultureInfo.InvariantCulture, text));
            // An integer is converted by value, so 1 is expected to give Documentation.
            Assert.Equal(ViewTypeEs.Documentation, converter.ConvertFrom(1));
        }

        [Fact]
        public void TextThatIsNoMembersNameFallsThroughToTheBaseConverter()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ViewTypeEs));

            // "Unknown" matches no member's display text, so the base converter's
            // NotSupportedException surfaces.
            Assert.Throws<NotSupportedException>(() => converter.ConvertFrom(null, CultureInfo.InvariantCulture, "Unknown"));
        }
    }
}
