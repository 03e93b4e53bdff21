/* Stand-in for the one User32.dll entry point the library calls (MessageBeep): the speaker is a
   device this machine does not have, so the beep is silent and reported as played. Mono loads this
   library through the dllmap in SharedControls.dll.config. */
int MessageBeep(unsigned int beepType)
{
	(void)beepType;
	return 1;
}
