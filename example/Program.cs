// Plays the Unity player's part on the console: one typed line an action, until quit or the end of input.
using System;
using UnityEngine;

bool quitting = false;
Application.quitting += () => quitting = true;
Player player = new Player();
Console.WriteLine(player.Screen());
string line;
while (!quitting && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(player.Do(line));
}
