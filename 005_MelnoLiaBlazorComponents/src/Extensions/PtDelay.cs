/*
 * Enforces a minimum duration for an awaited block. The stopwatch starts on construction, and
 * DisposeAsync waits out the rest: a 300 ms minimum after 120 ms waits 180 ms.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace MelnoLia.BlazorComponents.Extensions;

public class PtDelay : IAsyncDisposable
{
    private Stopwatch stopwatch;
    private int minTime;

    public PtDelay(int minTime)
    {
        this.minTime = minTime;
        this.stopwatch = new Stopwatch();
        stopwatch.Start();
    }

    public async ValueTask DisposeAsync()
    {
        stopwatch.Stop();
        int additionalTime = (int)(minTime - stopwatch.ElapsedMilliseconds);
        if(additionalTime > 0)
        {
            await Task.Delay(additionalTime);
        }
    }
}
