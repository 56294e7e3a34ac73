/*
 * Tests a DelegateWrapper built around a Recorder, an MclAuthWrapper subclass whose handlers each
 * append one semicolon-terminated entry to a shared string. Each test calls callbacks in a fixed
 * order and compares the whole string, so entry order and format both matter.
 */
using AuthSdkWrapper;
using Xunit;

/// <summary>
/// Records what reaches each handler.
/// </summary>
class Recorder : MclAuthWrapper
{
    public string m_log = "";
    protected override void OnLoginFinish(int code)
    {
        m_log += $"login {code};";
    }
    protected override void OnLoseConnection(int info, int code)
    {
        m_log += $"lose {info} {code};";
    }
    protected override void OnLogoutFinish(int code)
    {
        m_log += $"logout {code};";
    }
    protected override void OnMakeAuthenticationFinish(ulong gameId, int code)
    {
        m_log += $"auth {gameId} {code};";
    }
    protected override void OnLog(string log, int level)
    {
        m_log += $"log {log} {level};";
    }
    protected override void OnRecv(int proto, string response)
    {
        m_log += $"recv {proto} {response};";
    }
    protected override void OnReConnect()
    {
        m_log += "reconnect;";
    }
    protected override void Dispose(bool disposing)
    {
        m_log += $"dispose {disposing};";
        // Passes the call on so the base class still runs its own disposal after the entry is
        // logged.
        base.Dispose(disposing);
    }
}
public unsafe class MclAuthWrapperTests
{
    [Fact]
    public void SignInEventsReachTheirHandlersUnchanged()
    {
        var recorder = new Recorder();
        var sdk = new DelegateWrapper(recorder);
        sdk.OnLoginFinish(-1);
        sdk.OnLoseConnection(7, -2);
        sdk.OnLogoutFinish(3);
        // ulong.MaxValue must print as 18446744073709551615, showing the id keeps its unsigned
        // value.
        sdk.OnMakeAuthenticationFinish(ulong.MaxValue, -4);
        sdk.OnReConnect();
        Assert.Equal("login -1;lose 7 -2;logout 3;auth 18446744073709551615 -4;reconnect;", recorder.m_log);
    }
    [Fact]
    public void NativeTextIsReadUpToItsZeroByte()
    {
        var recorder = new Recorder();
        var sdk = new DelegateWrapper(recorder);
        // Reading must stop at each zero byte, so "tail" is dropped and the second buffer gives an
        // empty response, "recv 5 ;".
        fixed (byte* line = "line\0tail"u8, empty = "\0"u8)
        {
            sdk.OnLog((sbyte*)line, 2);
            sdk.OnRecv(5, (sbyte*)empty);
        }
        Assert.Equal("log line 2;recv 5 ;", recorder.m_log);
    }
    [Fact]
    public void DisposeRunsTheDisposalOnceExplicitly()
    {
        var recorder = new Recorder();
        recorder.Dispose();
        // "True" shows Dispose() passes disposing as true, and a single entry shows it ran once.
        Assert.Equal("dispose True;", recorder.m_log);
    }
}
