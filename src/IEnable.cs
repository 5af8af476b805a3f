   /// <summary>
   /// Gives a common on/off switch to hubs, line segments and the weapon's secondary fire.
   /// </summary>
   interface IEnable {
    void Enable();
    void Disable();
}
