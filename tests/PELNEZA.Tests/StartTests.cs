/*
 * Loads the first scene with the welcome scene registered but given no bootstrapper, then runs one
 * frame. It checks that the loader finished a welcome request and removed the first scene's
 * bootstrapper object. It then checks that plain log lines and logged exceptions reach
 * Console.Error.
 */
using System;
using System.IO;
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
        // A null type registers the scene with no bootstrapper, so only the load itself is tested.
        SceneManager.Register("Welcome", null);
        SceneManager.LoadScene("First");

        // One frame of 0.1 s is expected to be enough for the whole switch.
        PlayerLoop.RunFrame(0.1f);

        Assert.IsType<WelcomeSceneRequest>(Loader.LastSceneRequest);
        Assert.False(Loader.IsLoading);
        Assert.Equal("Welcome", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("FirstSceneBootstrapper"));

        // The error writer is swapped for the capture and restored in finally, so later tests
        // write to the real stream.
        TextWriter error = Console.Error;
        StringWriter report = new StringWriter();
        Console.SetError(report);
        try
        {
            Debug.Log("before the fault");
            Debug.LogException(new InvalidOperationException("fault"));
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Contains("InvalidOperationException: fault", report.ToString());
        Assert.Contains("before the fault", report.ToString());
    }
}
