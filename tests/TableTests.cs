using System;
using Xunit;
using Xunit.Abstractions;

public class TableTests
{
    readonly ITestOutputHelper o;
    public TableTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        using (Game g = new Game())
        {
            g.Run("click uiLaterBtn", "show", "click 3D", "show", "click stock", "show");
            System.IO.File.WriteAllText("/tmp/tt/out.txt", g.Output);
        }
    }
}
