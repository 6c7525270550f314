/*
 * Runs each console line as a game command and prints its result.
 */
using System;
using UnityEngine;

Game.Start();
Console.WriteLine(Game.Status());
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
    Console.WriteLine(Game.Run(line));
}
