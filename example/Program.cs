// The start: plays the loader's part (creates the plugin, calls Awake and Update) and the game's
// (sets the environment, queues an ambient loop, runs AudioMan frames of 0.1 s).
// Arguments: ENVIRONMENT:SECONDS:AMBIENT_LOOP ...
using System;
using System.Reflection;
using CaveSoundsBeGone;
using UnityEngine;

var plugin = new CaveSoundsBeGonePlugin();
void Call(string method) => typeof(CaveSoundsBeGonePlugin).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
Call("Awake");

var audio = new AudioMan();
EnvMan.instance = new EnvMan();
Time.deltaTime = 0.1f;
int frame = 0;
foreach (string arg in args)
{
    string[] parts = arg.Split(':');
    EnvMan.instance.m_currentEnv = new EnvSetup { m_name = parts[0] };
    audio.QueueAmbientLoop(new AudioClip { name = parts[2] }, 1f);
    for (int i = 0; i < int.Parse(parts[1]) * 10; i++)
    {
        Call("Update");
        audio.Update(Time.deltaTime);
        if (++frame % 10 == 0)
            Console.WriteLine($"{frame / 10,3}s {parts[0]}: fade {CaveSoundsBeGonePlugin.volumeFade:0.00}, wind {audio.WindVolume:0.00}, ocean {audio.OceanVolume:0.00}, random clip {audio.RandomClipPicked}, {audio.QueuedClip.name} {audio.QueuedVolume:0.00}");
    }
}
