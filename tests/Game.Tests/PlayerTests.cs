public class StartUpTests
{
    [Fact]
    public void DialogsShowBehindTheFlashScreenThenOnlyHome()
    {
        string output = Run.Player("wait 0.5\nscreen\nwait 2\nscreen\n");
        string flash = Run.Screen(output, 0), home = Run.Screen(output, 1);
        foreach (string dialog in new[] { "Home", "SelectLevel", "Ranking", "Setting", "BuySet", "More" })
            Assert.Contains("Dialogs/" + dialog + "(Clone)", flash);
        Assert.Contains("Canvas/Flash", flash);
        Assert.DoesNotContain("Canvas/Flash", home);
        Assert.Contains("Home(Clone)/Panel/Play", home);
        Assert.DoesNotContain("SelectLevel(Clone)", home);
    }
}
