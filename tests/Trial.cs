// A trial started from the menu as the players would start it: they join, take their seats, ready, and the host starts.
public abstract class Trial : Play
{
    protected Player Of(string name) => name == "host" ? Player.LocalPlayer : input.remotes[name].Player;

    // The host takes seat `host`; each other player joins and takes its seat (1 prosecutor, 2 defense, 3 judge, 4 witness, 5 journalist, 6 bailiff, 7-9 jurors).
    protected void Start(int host, params (string name, int seat)[] others)
    {
        Type("call MainMenu StartMenu 1", "wait 3");
        foreach (var (name, _) in others) Type("join " + name);
        Type("call SelectRoleUI SelectRole " + host);
        foreach (var (name, seat) in others) Type($"as {name} SelectRole {seat}");
        Type("call SelectRoleUI SetReady true");
        foreach (var (name, _) in others) Type($"as {name} Ready true");
        Type("call SelectRoleUI StartGame", "wait 10");
    }
}
