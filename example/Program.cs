// Example: dotnet run --project example -- HOST PORT GROUP COLOR BRIGHTNESS
// Makes each call of IRGBWConnector once against the bridge at HOST and PORT.
using LimitlessConnector;

if (args.Length != 5)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- HOST PORT GROUP COLOR BRIGHTNESS");
    return 2;
}

// Wrong argument count exits with 2, kept apart from the 1 returned below when a call or a parse
// fails.
try
{
    // Host and port go in as strings; a group, color or brightness that is not an integer makes
    // int.Parse throw and ends in the catch below.
    IRGBWConnector connector = new RGBWConnector(args[0], args[1]);
    int group = int.Parse(args[2]);
    int color = int.Parse(args[3]);
    int brightness = int.Parse(args[4]);

    var calls = new (string Name, Func<Task> Call)[]
    {
        ("EnableAll", connector.EnableAll),
        ($"SetColor({group}, {color})", () => connector.SetColor(group, color)),
        ($"SetBrightness({group}, {brightness})", () => connector.SetBrightness(group, brightness)),
        ($"SetWhite({group})", () => connector.SetWhite(group)),
        ("SetWhite()", connector.SetWhite),
        ("EnableProgramMode", connector.EnableProgramMode),
        ("IncreaseSpeed", connector.IncreaseSpeed),
        ("DecreaseSpeed", connector.DecreaseSpeed),
        ($"DisableGroup({group})", () => connector.DisableGroup(group)),
        ($"EnableGroup({group})", () => connector.EnableGroup(group)),
        ("DisableAll", connector.DisableAll),
    };
    foreach (var (name, call) in calls)
    {
        Console.WriteLine(name);
        // Each call is awaited before the next, so datagrams leave in list order, and the first
        // exception skips every later call.
        await call();
    }
    return 0;
}
catch (Exception e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}
