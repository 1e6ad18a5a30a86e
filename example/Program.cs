// Starts the game and reads the player's clicks, touches and waits from standard input, one command
// a line, running frames between them. The first argument is the data folder.
using System.Globalization;
using UnityEngine;

Host.Build(args.Length > 0 ? args[0] : "save");
Engine.Run(0.1f);
string line;
while (!Application.isQuitting && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        Run(words);
    }
    catch (Exception e)
    {
        Console.WriteLine($"Can't run \"{line}\": {(e.InnerException ?? e).Message}");
    }
    Engine.Run(0.1f);
}

static void Run(string[] words)
{
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    switch (words.FirstOrDefault())
    {
        case null:
            break;
        case "drag":
            Host.Drag(Number(1), Number(2), Number(3), Number(4), words.Length > 5 ? int.Parse(words[5]) : 0);
            break;
        case "wait":
            Engine.Run(Number(1));
            break;
        case "pieces":
            foreach (var piece in UnityEngine.Object.FindObjectsOfType<PieceController>())
            {
                var node = piece as NodeController;
                Console.WriteLine($"{piece.name} {piece.transform.position.x:0.##} {piece.transform.position.y:0.##} {piece.transform.eulerAngles.z:0.#} "
                    + piece.GetComponent<SpriteRenderer>().color + (node ? $" bound {node.IsBound} passed {node.IsPassed}" : ""));
            }
            break;
        default:
            Click(words);
            break;
    }
}

// A click on a button wired in the scene: the named object's component, or else the first live
// component of the named type, that has the public method.
static void Click(string[] words)
{
    var target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
        .Where(c => c.name == words[0] || c.GetType().Name == words[0]).OrderBy(c => c.name != words[0])
        .Select(c => (Component: c, Method: c.GetType().GetMethod(words[1])))
        .FirstOrDefault(t => t.Method?.GetParameters().Length == words.Length - 2);
    if (target.Method == null)
    {
        Console.WriteLine($"No {words[1]} with {words.Length - 2} arguments on {words[0]}");
        return;
    }
    var arguments = target.Method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
        ? Enum.Parse(p.ParameterType, words[i + 2], true)
        : Convert.ChangeType(words[i + 2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
    var result = target.Method.Invoke(target.Component, arguments);
    if (result != null)
        Console.WriteLine($"{words[0]} {words[1]}: {result}");
}
