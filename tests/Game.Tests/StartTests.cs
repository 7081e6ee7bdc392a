using Xunit;

public class StartTests
{
    [Fact]
    public void NewInvestigationReachesTheDesktopWithTheSeniorInvestigatorsFirstMessages()
    {
        Play.MainMenu();
        string shown = Play.Do("click NewGameButton", "wait 3", "key Return", "wait 4", "key Return", "wait 8", "show");
        Assert.Contains("ChatTitle: Старший следователь", shown);
        Assert.Contains("IncomingBubble(Clone): Доброе утро.", shown);
        Assert.Contains("[NotebookIcon]", shown);
        Assert.DoesNotContain("NewspaperHeadline", shown);
    }
}
