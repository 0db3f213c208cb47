/*
 * Tests the evolution-line program by capturing what it writes to the console, both from its entry
 * point and from an EvolutionLine built by hand.
 */
using Xunit;

namespace Tests;

public class EvolutionTests
{
    /// <summary>
    /// Restores the console in finally, so a failing action cannot leave it redirected for later
    /// tests. Output that ends in a newline splits into a trailing empty element, which the
    /// expected lines include.
    /// </summary>
    static string[] CaptureLines(Action action)
    {
        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(original); }
        return output.ToString().Split(Environment.NewLine);
    }

    [Fact]
    public void Program_PrintsCharmanderLine()
    {
        // The 002_part assembly's entry point: Program alone is ambiguous beside 001_part.
        var main = typeof(EvolutionLine).Assembly.EntryPoint!;
        // The entry point takes a string array, so the argument list holds one empty array.
        var lines = CaptureLines(() => main.Invoke(null, [Array.Empty<string>()]));
        Assert.Equal(new[]
        {
            "=== ЭВОЛЮЦИОННАЯ ЛИНИЯ ===",
            "1. Чармандер (Ур. 1, огненный)",
            "2. Чармелеон (Ур. 16, огненный)",
            "3. Чаризард (Ур. 36, огненный/летающий)",
            "",
            "Всего этапов: 3",
            "",
        }, lines);
    }

    [Fact]
    public void AddFirst_KeepsExistingStagesAfterNewHead()
    {
        var line = new EvolutionLine();
        line.AddLast(new PokemonStage("Ивизавр", "травяной", 16));
        line.AddLast(new PokemonStage("Венузавр", "травяной", 32));
        line.AddFirst(new PokemonStage("Бульбазавр", "травяной", 0));

        // Index 0 is the header and index 4 the blank line before the total; the stage added with
        // level 0 is printed with level 1.
        var lines = CaptureLines(line.PrintAll);

        Assert.Equal("1. Бульбазавр (Ур. 1, травяной)", lines[1]);
        Assert.Equal("2. Ивизавр (Ур. 16, травяной)", lines[2]);
        Assert.Equal("3. Венузавр (Ур. 32, травяной)", lines[3]);
        Assert.Equal("Всего этапов: 3", lines[5]);
    }
}
