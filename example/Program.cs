// The engine's part: loads the game's first scene (firebase_init and a localized label for each
// string), runs a few seconds of frames, then prints what each label would draw.
// Usage: example [CROSS_PROMOTION_SERVER_ADDRESS]
using UnityEngine;
using UnityEngine.UI;

if (args.Length > 0) generated_coreReskinData.CPHostName = args[0];
new GameObject("firebase").AddComponent<firebase_init>();
var labels = new List<Text>();
foreach (var string_type in Enum.GetValues<localization.localized_strings_enum>())
{
    var label = new GameObject(string_type.ToString());
    labels.Add(label.AddComponent<Text>());
    label.AddComponent<localized_text>().stringType = string_type;
}
for (int frame = 0; frame < 30; frame++)
{
    Frames.Run(0.1f);
    Thread.Sleep(100);
}
foreach (Text label in labels) Console.WriteLine(label.name + ": [" + label.font?.name + "] " + label.text);
