/*
 * Drives PopupManager with requests for three empty marker types and checks the order of the open,
 * close, hide and show events that Follow records. Each request carries three flags: it is kept in
 * history, it is blocking, and it ignores close-all. The tests cover queuing behind a showing
 * popup, hiding and restoring history popups, close-all, overriding a request from the requested
 * event, and refreshing a popup that is already open.
 */
using System.Collections.Generic;
using PELNEZA;
using Xunit;

public class PopupManagerTests
{
    /// <summary>
    /// Passes the flags straight to PopupRequest, so a request can be built for any marker type.
    /// </summary>
    class TestRequest : PopupRequest
    {
        public TestRequest(System.Type type, bool history, bool blocking, bool ignoreClose = false)
            : base(type, history, blocking, ignoreClose) { }
    }

    class A { }
    class B { }
    class C { }

    /// <summary>
    /// Must be subscribed before any request is made. The returned list keeps growing as the
    /// manager raises events, so later asserts see every entry logged so far.
    /// </summary>
    static List<string> Follow(PopupManager manager)
    {
        var log = new List<string>();
        manager.PopupOpenedEvent += r => log.Add("open " + r.PopupType.Name);
        manager.PopupClosedEvent += r => log.Add("close " + r.PopupType.Name);
        manager.PopupHiddenEvent += r => log.Add("hide " + r.PopupType.Name);
        manager.PopupShownEvent += r => log.Add("show " + r.PopupType.Name);
        return log;
    }

    [Fact]
    public void BlockingRequestWaitsUntilNoPopupIsShowing()
    {
        var manager = new PopupManager();
        var log = Follow(manager);
        var a = new TestRequest(typeof(A), true, false);
        manager.RequestPopup(a);
        // A is showing, so the blocking B and C are expected to wait. B opens only after A closes,
        // and C opens only after B, the current popup, is closed.
        manager.RequestPopup(new TestRequest(typeof(B), true, true));
        manager.RequestPopup(new TestRequest(typeof(C), true, true));

        manager.ClosePopup(a);
        Assert.Equal(new[] { "open A", "close A", "open B" }, log);
        manager.CloseCurrentPopup();
        Assert.Equal("open C", log[log.Count - 1]);
    }

    [Fact]
    public void HistoryPopupHidesTheOpenOnesAndShowsThemAgainOnClose()
    {
        var manager = new PopupManager();
        var log = Follow(manager);
        manager.RequestPopup(new TestRequest(typeof(A), true, false));
        // A non-history popup opened over A leaves A in place, with no hide event.
        var overA = new TestRequest(typeof(B), false, false);
        manager.RequestPopup(overA);
        Assert.DoesNotContain("hide A", log);

        var c = new TestRequest(typeof(C), true, false);
        // A history request closes the open non-history popup and hides, rather than closes, the
        // history popup beneath it.
        manager.RequestPopup(c);
        // A is kept in the history, B (not a history popup) is closed.
        Assert.Equal(new[] { "open A", "open B", "close B", "hide A", "open C" }, log);

        // Closing the top history popup shows the hidden one again.
        manager.ClosePopup(c);
        Assert.Equal("show A", log[log.Count - 1]);
    }

    [Fact]
    public void CloseAllLeavesIgnoreClosePopupsOpenAndThenOpensTheQueue()
    {
        var manager = new PopupManager();
        var log = Follow(manager);
        manager.RequestPopup(new TestRequest(typeof(A), true, false));
        var keep = new TestRequest(typeof(B), true, false, ignoreClose: true);
        manager.RequestPopup(keep);
        // C is blocking and A and B are showing, so C is queued.
        manager.RequestPopup(new TestRequest(typeof(C), true, true));

        // The hidden A is closed, but B survives because it ignores close. C still waits because B
        // is showing.
        manager.CloseAllOpenPopups();
        Assert.Equal(new[] { "open A", "hide A", "open B", "close A" }, log);

        // Only after the last popup is closed does the queued C open.
        manager.ClosePopup(keep);
        Assert.Equal(new[] { "close B", "open C" }, log.GetRange(4, log.Count - 4));
    }

    [Fact]
    public void RequestedEventHandlerCanOverrideTheRequest()
    {
        var manager = new PopupManager();
        var log = Follow(manager);
        manager.PopupRequestedEvent += r =>
        {
            // Calling Override inside the requested event replaces the request, so A never opens.
            if (r.PopupType == typeof(A)) r.Override(new TestRequest(typeof(B), true, false));
        };
        manager.RequestPopup(new TestRequest(typeof(A), true, false));
        Assert.Equal(new[] { "open B" }, log);
    }

    [Fact]
    public void SameTypeOpenAgainRefreshesInsteadOfOpeningTwice()
    {
        var manager = new PopupManager();
        var log = Follow(manager);
        // Follow does not subscribe to refresh, so this test adds that handler itself.
        manager.PopupRefreshedEvent += r => log.Add("refresh " + r.PopupType.Name);
        manager.RequestPopup(new TestRequest(typeof(A), false, false));
        manager.RequestPopup(new TestRequest(typeof(A), false, false));
        Assert.Equal(new[] { "open A", "refresh A" }, log);
    }
}
