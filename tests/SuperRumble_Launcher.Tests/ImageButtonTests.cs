/*
 * Checks that an ImageButton shows its normal image as background once NoramlImage is assigned
 * after construction.
 */
using System.Drawing;
using Xunit;

namespace SuperRumble_Launcher.Tests
{
    public class ImageButtonTests
    {
        [Fact]
        public void NormalImageSetAfterConstruction_IsTheFirstPicture()
        {
            Bitmap Normal = new Bitmap(1, 1);
            ImageButton Button = new ImageButton();

            Button.NoramlImage = Normal;

            Assert.Same(Normal, Button.BackgroundImage);
        }
    }
}
