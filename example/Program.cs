// The start: what a phone's head project does. Init the platform, load the app, run it; here the
// platform is the stand-in in stubs/PhoneHost and the screen takes typed commands.
using System;
using PhoneHost;

Host.Init();
Host.Start(() => new GenericMobileSample.App());
Host.RunConsole(Console.In);
