// The game's start: the scene, the player's clicks before play (options, sound, reset), then the tap and the fall.
// With the word crash the player steers into a Danger piece once the cube has passed one gap.
var scene = new GameScene();
scene.Frame();
Console.WriteLine($"level {scene.score.currentDifficultyLevel}: {scene.Screen()}");
foreach (var word in args) {
    if (word == "options") scene.score.ButtonOptionsClick();
    if (word == "sound") scene.score.ButtonSoundCLick();
    if (word == "reset") scene.score.ButtonResetCLick();
    // The word crash only switches Play into a crash run, so it prints no screen line.
    if (word != "crash") Console.WriteLine($"{word}: {scene.Screen()}");
}
scene.Play(args.Contains("crash"), Console.WriteLine);
Console.WriteLine($"end: {scene.Screen()}");
