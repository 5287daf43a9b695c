// Stand-in for the Facebook SDK: Init initialises at once and calls back; ActivateApp says so.
using System;

namespace Facebook.Unity {
  public static class FB {
    public static bool IsInitialized { get; private set; }

    public static void Init(Action onInit, Action<bool> onHideUnity) {
      IsInitialized = true;
      Console.WriteLine("Facebook: initialised");
      onInit();
    }

    public static void ActivateApp() => Console.WriteLine("Facebook: app activated");
  }
}
