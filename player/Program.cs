// The start: does the Unity host's part for the first scene (Title): builds it, runs frames, presses Start, shows where the game goes.
using System.Collections.Generic;
using UnityEngine;

var scenes = new List<string> { "Title", "OP", "StageSelect" };
for (int i = 1; i <= 20; i++) scenes.Add("st" + i);
scenes.AddRange(new[] { "Ending", "BadEnd", "TrueEnd" });
EngineHost.BuildScenes = scenes.ToArray();
EngineHost.Reset("Title");

Debug.Log("Player: loading scene Title");
TitleScene.Parts title = TitleScene.Build();
for (int f = 0; f < 300 && title.Fade.collider.enabled; f++) EngineHost.RunFrames(1);
Debug.Log("Player: fade ended (alpha " + title.Fade.alpha + "), picture " + title.Picture.sprite2D.name + ", promo panel " + (title.Promo.gameObject.activeSelf ? "open" : "closed") + "; tap Start");
title.StartBtn.Click();
for (int f = 0; f < 300 && EngineHost.LastLoadRequest == null; f++) EngineHost.RunFrames(1);
Debug.Log("Player: next scene requested: " + EngineHost.LastLoadRequest);
return EngineHost.LastLoadRequest == "OP" && EngineHost.Errors.Count == 0 ? 0 : 1;
