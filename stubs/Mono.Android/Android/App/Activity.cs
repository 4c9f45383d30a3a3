// Stand-in for Mono.Android's Android.App.Activity: the intent it was started with and the
// lifecycle callbacks. The Perform* methods play Android's part (its hidden performCreate,
// performResume, performNewIntent), so that a host can drive an activity as the system would.
using Android.Content;
using Android.OS;

namespace Android.App;

public class Activity : Context
{
    public Intent? Intent { get; set; }

    protected virtual void OnCreate(Bundle? savedInstanceState) { }

    protected virtual void OnResume() { }

    protected virtual void OnNewIntent(Intent? intent) { }

    public void PerformCreate(Bundle? savedInstanceState) => OnCreate(savedInstanceState);

    public void PerformResume() => OnResume();

    public void PerformNewIntent(Intent? intent) => OnNewIntent(intent);
}
