using Xunit;

namespace ItemSpyV2.Tests
{
    public class MKWiiUDPContentTests
    {
        [Fact]
        public void PayloadWithoutMarkersIsUnusuable()
        {
            MKWiiUDPContent content = new MKWiiUDPContent("0123456789abcdef", "192.168.1.20");

            Assert.True(content.unusuable);
        }
    }
}
