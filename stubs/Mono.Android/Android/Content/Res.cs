// Stand-in for Mono.Android's Android.Content.Res.Resources: here no app resources exist, so
// BitmapFactory.DecodeResource finds nothing.
namespace Android.Content.Res;

public class Resources
{
}
