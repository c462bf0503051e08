/*
 * Controls the glow and sounds of a linked object in response to link messages. Each script reset
 * runs default_event_state_entry, which sets parameter 25 to 0.0 on faces 2 and 0. A reset happens
 * on start, on rez, and when the change mask has bit 1024 set. Link messages on channel -99 switch
 * that value between 0.0 and 0.4 with a matching sound, or reset the script. The channel stored in
 * SLOODLE_CHANNEL_OBJECT_DIALOG only handles "do:reset", by zeroing with a sound.
 */
namespace SecondLife {
    using OpenSim.Region.ScriptEngine.Shared;
    using LSLInteger = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger;
    using LSLFloat = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLFloat;
    using LSLString = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString;
    using list = OpenSim.Region.ScriptEngine.Shared.LSL_Types.list;
    using OpenSim.Region.ScriptEngine.XEngine;
    using XEngineScriptBase = OpenSim.Region.ScriptEngine.XEngine.ScriptBase.XEngineScriptBase;
    
    
    public class XEngineScript : XEngineScriptBase {
        
        /// <summary>
        /// Negating the LSLInteger at construction stores -3857343; default_event_link_message
        /// compares num against this value.
        /// </summary>
        private OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger SLOODLE_CHANNEL_OBJECT_DIALOG = -new LSLInteger(3857343);

        private OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger counter = new LSLInteger(0);
        
        public XEngineScript(System.Threading.WaitHandle coopSleepHandle) : 
                base(coopSleepHandle) {
        }
        
        /// <summary>
        /// Each list is rule, face and value, in the order llSetPrimitiveParams reads them. Faces 2
        /// and 0 are set in separate calls, both to 0.0.
        /// </summary>
        public void default_event_state_entry() {
            this.opensim_reserved_CheckForCoopTermination();
            object[] object_2;
            object_2 = new object[] {
                        25,
                        new LSLInteger(2),
                        new LSLFloat(0.000000)};
            this.llSetPrimitiveParams(new list(object_2));
            object[] object_1;
            object_1 = new object[] {
                        25,
                        new LSLInteger(0),
                        new LSLFloat(0.000000)};
            this.llSetPrimitiveParams(new list(object_1));
            this.counter = new LSLInteger(0);
        }
        
        /// <summary>
        /// A rez resets the script, so state_entry runs again and both faces return to 0.0.
        /// </summary>
        public void default_event_on_rez(OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger num) {
            this.opensim_reserved_CheckForCoopTermination();
            this.llResetScript();
        }
        
        public void default_event_link_message(OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger sender_num, OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger num, OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString str, OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString id) {
            this.opensim_reserved_CheckForCoopTermination();
            // A match here does not end the method early; the -99 test below then returns, because
            // -3857343 is not -99.
            if ((bool)(num == this.SLOODLE_CHANNEL_OBJECT_DIALOG)) {
                if ((bool)(str == ((LSLString)"do:reset"))) {
                    this.llTriggerSound(((LSLString)"powerdown"), ((double)(new LSLFloat(1.000000))));
                    object[] object_4;
                    object_4 = new object[] {
                                25,
                                new LSLInteger(2),
                                new LSLFloat(0.000000)};
                    this.llSetPrimitiveParams(new list(object_4));
                    object[] object_3;
                    object_3 = new object[] {
                                25,
                                new LSLInteger(0),
                                new LSLFloat(0.000000)};
                    this.llSetPrimitiveParams(new list(object_3));
                }
            }
            // Every message whose num is not -99 stops here, including the one handled just above.
            if ((bool)(num != (new LSLInteger(-99)))) {
                return;
            }
            // On -99, "do:reset" restarts the script with no sound, and state_entry then zeroes
            // both faces.
            if ((bool)(str == ((LSLString)"do:reset"))) {
                this.llResetScript();
            }
            else {
                // Sets faces 2 and 0 to 0.4 and plays "powerup"; text other than the three
                // commands matched here does nothing.
                if ((bool)(str == ((LSLString)"turn glow on"))) {
                    this.llTriggerSound(((LSLString)"powerup"), ((double)(new LSLFloat(1.000000))));
                    object[] object_6;
                    object_6 = new object[] {
                                25,
                                new LSLInteger(2),
                                new LSLFloat((0.400000))};
                    this.llSetPrimitiveParams(new list(object_6));
                    object[] object_5;
                    object_5 = new object[] {
                                25,
                                new LSLInteger(0),
                                new LSLFloat((0.400000))};
                    this.llSetPrimitiveParams(new list(object_5));
                }
                else {
                    // Gives the same 0.0 values as state_entry, but with the "powerdown" sound.
                    if ((bool)(str == ((LSLString)"turn glow off"))) {
                        this.llTriggerSound(((LSLString)"powerdown"), ((double)(new LSLFloat(1.000000))));
                        object[] object_8;
                        object_8 = new object[] {
                                    25,
                                    new LSLInteger(2),
                                    new LSLFloat(0.000000)};
                        this.llSetPrimitiveParams(new list(object_8));
                        object[] object_7;
                        object_7 = new object[] {
                                    25,
                                    new LSLInteger(0),
                                    new LSLFloat(0.000000)};
                        this.llSetPrimitiveParams(new list(object_7));
                    }
                }
            }
        }
        
        public void default_event_changed(OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger change) {
            this.opensim_reserved_CheckForCoopTermination();
            // The AND keeps only bit 1024 of change, so a mask of 1025 still resets, while 1 alone
            // does not.
            if ((bool)((change & (new LSLInteger(1024))))) {
                this.llResetScript();
            }
        }
    }
}
