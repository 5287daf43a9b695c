// Stand-in for the Heyzap ad SDK: it serves no ads. An ad is available once fetched and showing it
// uses it up; each call says what it did in one console line.
using System;

namespace Heyzap {
  public static class HeyzapAds {
    public const int FLAG_NO_OPTIONS = 0;
    public static void Start(string publisherId, int flags) => Console.WriteLine("Heyzap: started for " + publisherId);
  }

  public class FetchedAd<T> {
    static bool fetched;

    public static void Fetch() {
      fetched = true;
      Console.WriteLine("Heyzap: " + typeof(T).Name + " fetched");
    }

    public static bool IsAvailable() => fetched;

    public static void Show() {
      Console.WriteLine("Heyzap: " + typeof(T).Name + (fetched ? " shown" : " not fetched"));
      fetched = false;
    }
  }

  public class HZVideoAd : FetchedAd<HZVideoAd> { }
  public class HZIncentivizedAd : FetchedAd<HZIncentivizedAd> { }

  public static class HZInterstitialAd {
    public static void Show() => Console.WriteLine("Heyzap: HZInterstitialAd shown");
  }

  public class HZBannerShowOptions { public string Position; }

  public static class HZBannerAd {
    public static void ShowWithOptions(HZBannerShowOptions options) => Console.WriteLine("Heyzap: banner shown at " + options.Position);
  }
}
