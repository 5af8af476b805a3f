   /// <summary>
   /// Gives a common on/off query and switch to hubs and line segments.
   /// </summary>
   interface IEnable {
    bool IsEnabled();
    void Enable(bool enable);
}
