using System;
using PELNEZA;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstSceneStartsReportingAndLoadsTheWelcomeScene()
    {
        SceneManager.Register("First", typeof(FirstSceneBootstrapper));
        SceneManager.Register("Welcome", null);
        SceneManager.LoadScene("First");
        Assert.NotNull(GameObject.Find("FirstSceneBootstrapper").GetComponent<FirstSceneBootstrapper>());

        PlayerLoop.RunFrame(0.1f);

        Assert.IsType<WelcomeSceneRequest>(Loader.LastSceneRequest);
        Assert.False(Loader.IsLoading);
        Assert.Equal("Welcome", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("FirstSceneBootstrapper"));
        Assert.True(LogListener.Instance.IsListening);

        int reports = ExceptionReporter.ReportCount;
        Debug.Log("before the fault");
        Debug.LogException(new InvalidOperationException("fault"));
        Assert.Equal(reports + 1, ExceptionReporter.ReportCount);
        Assert.Contains("InvalidOperationException: fault", ExceptionReporter.LastReport);
        Assert.Contains("before the fault", ExceptionReporter.LastReport);
    }
}
