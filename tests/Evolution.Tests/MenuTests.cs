using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Evolution.Tests
{
    public class MenuTests
    {
        [Fact]
        public void Probe()
        {
            GameRun.Play("wait 1\npad A\nwait 5\nkey Escape\nwait 1.5\nkey Enter\n");
            List<GameRun.Frame> l_frames = GameRun.Play("wait 1\npad A\nwait 5\nkey Down\nkey Down\nkey Down\nkey Enter\nwait 2\n");
            System.IO.File.WriteAllLines("/tmp/probe/p.txt", l_frames.Last().Items);
        }
    }
}
