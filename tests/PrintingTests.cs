using System;
using Xunit;

namespace Tests
{
    public class PrintingTests
    {
        [Fact]
        public void Smoke() { Assert.True(true); }
    }
}
