// Stand-in for the Age of Empires Online random map engine: not the game's code. The start: it hands
// the map script the quest's variables (NAME=VALUE arguments), calls Main() and prints what it asked for.
using System;

public static class Host
{
    public static void Main(string[] args)
    {
        RMScript script = new RMScript();
        foreach (string arg in args)
        {
            int split = arg.IndexOf('=');
            script.Variables[arg.Substring(0, split)] = arg.Substring(split + 1);
        }

        script.Main();

        foreach (string line in script.Log)
        {
            Console.WriteLine(line);
        }
        foreach (Trigger trigger in script.Triggers)
        {
            Console.WriteLine("Trigger " + trigger.Name + ": active " + trigger.Active + ", run immediately " + trigger.RunImmediately + ", loop " + trigger.Loop + ", priority " + trigger.Priority);
            foreach (TriggerPart condition in trigger.Conditions)
            {
                Console.WriteLine("    condition " + condition);
            }
            foreach (TriggerPart effect in trigger.Effects)
            {
                Console.WriteLine("    effect " + effect);
            }
        }
    }
}
