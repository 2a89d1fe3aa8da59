/*
 * Builds seven fixed lookup tables of FileReader.BFStatus entries and stores them in
 * _DecoderStatus, _BahnStatus, _BAVOStatus, _WRKStatus, _KOMMUStatus, _ChannelStatus and
 * _SpindelStatus. Each entry ties one BFStateFlag to an Flg class (STOP, IGNORE, or STATE, which
 * only the channel table uses). It also carries one or two texts, mostly an English line followed
 * by a German one, and some entries add an ArrayList of further BFStateFlag values. Many flags
 * occur in several tables with different classes, so how a flag is classed depends on the table it
 * is looked up in. initBFStatusLists fills every table in one call and takes no input.
 */
using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        /// <summary>
        /// Builds every table from literals alone. It reads no parameters and no existing state, so
        /// each call allocates new arrays and overwrites all seven fields with the same content.
        /// Entries keep the order written in the initializers. The BFStatus constructor is called
        /// in three shapes: flag, class and one text; flag, class and two texts; or either of these
        /// followed by an ArrayList. The ArrayList literals hold boxed BFStateFlag values, so
        /// anything read back from them comes out as object and needs a cast to BFStateFlag. To
        /// reclassify a flag, edit its entry in the one table concerned. The same flag in another
        /// table is a separate entry and keeps its own class.
        /// </summary>
        private void initBFStatusLists()
        {
            // Decoder table. All 34 entries carry two texts, and none has an extra flag list. STOP
            // is the default. IGNORE is given only to AUFTRAG_GEBEN, both
            // DECODER_SYNTAX_CHECK_ACTIVE entries, PROGRAMM_ENDE and BEARBEIT_SIMU_AKTIV.
            // WAIT_FOR_TRC_AX_POS and DECODER_SYNTAX_CHECK_ACTIVE each occur in two entries whose
            // texts differ, for example "Wait for TRC positions" and "Wait for TRC positions_".
            // WAIT_FOR_SOLLW, WAIT_FOR_MESSW, WAIT_FOR_RESET and WAIT_FOR_NC_DATA are entries
            // here, and they are also among the flags named in other tables' ArrayLists.
            // SATZVORLAUF_AKTIV is STOP here, whereas _BahnStatus, _ChannelStatus and
            // _SpindelStatus class it as IGNORE.
            this._DecoderStatus = new FileReader.BFStatus[]
            {
        new FileReader.BFStatus(FileReader.BFStateFlag.DECODER_AKTIV, FileReader.Flg.STOP, "BF_DEC active", "Decoder aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SOLLW, FileReader.Flg.STOP, "Wait for command values", "Warten auf Sollwerte"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_MESSW, FileReader.Flg.STOP, "Wait for measured values", "Warten auf Messwerte"),
        new FileReader.BFStatus(FileReader.BFStateFlag.AUFTRAG_GEBEN, FileReader.Flg.IGNORE, "Wait for job", "Warten auf Auftrag"),
        new FileReader.BFStatus(FileReader.BFStateFlag.ANHALTEN_WEGNEHMEN, FileReader.Flg.STOP, "Wait for permission to continue", "Warte auf Fortsetzerlaubnis"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_SC_RELEASE_NEXT_BLOCK_CLEARED, FileReader.Flg.STOP, "Syntax check: Decoder wait again for deletion of continue-signal", "Syntaxcheck : Warten bis Fortssetzungserlaubnis wieder geloescht ist"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_WZ, FileReader.Flg.STOP, "Wait for tool", "Warten auf Werkzeug"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_OFFSETS, FileReader.Flg.STOP, "Wait for axis offsets", "Warten auf Achsoffsets"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SYNC, FileReader.Flg.STOP, "Wait for synchronization", "Warten auf Synchronisation"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_STEUERDATEN, FileReader.Flg.STOP, "Wait for control data", "Warte auf Steuerdaten"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_WZV, FileReader.Flg.STOP, "Wait for WZM", "Wait for WZM"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_RESET, FileReader.Flg.STOP, "Wait for RESET", "Warte auf RESET"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_FLUSH_SYNC, FileReader.Flg.STOP, "Wait for internal channel synchronisation", "Warte auf FLUSH/WAIT"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_OTC_OFFSETS, FileReader.Flg.STOP, "Wait for OTC offsets", "Warten auf OTC offsets"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_TRC_AX_POS, FileReader.Flg.STOP, "Wait for TRC positions", "Warten auf WRK Positionen"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_TRC_AX_POS, FileReader.Flg.STOP, "Wait for TRC positions_", "Warten auf TRC Positionen"),
        new FileReader.BFStatus(FileReader.BFStateFlag.DECODER_SPERRE, FileReader.Flg.STOP, "Further decoding not allowed", "Decoder gesperrt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.DECODER_SYNTAX_CHECK_ACTIVE, FileReader.Flg.IGNORE, "Operating mode: syntax check", "Betriebsart: Syntax Check"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_DECODE_CONTINUE, FileReader.Flg.STOP, "Single step operating mode: Stop", " Einzelsatzbetrieb: Angehalten "),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_DECODE_RELEASE_NEXT_BLOCK_CLEARED, FileReader.Flg.STOP, "Single step operating mode: Wait again for deletion of the release signal", "Einzelsatzbetrieb:  Warte bis Freigabe wieder geloescht wird"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SIGNAL_REMOVE_ACKN, FileReader.Flg.STOP, "Wait for synch. after #SIGNAL REMOVE", "Warten auf Synch. nach #SIGNAL REMOVE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BLOCK_AHEAD_LOCK_ACTIVE, FileReader.Flg.STOP, "Waiting on block ahead limit for release from IPO", "Warten: Satzvorlaufsperre erreicht"),
        new FileReader.BFStatus(FileReader.BFStateFlag.TIME_AHEAD_LOCK_ACTIVE, FileReader.Flg.STOP, "Waiting on time ahead limit for release from IPO", "Warten: Zeitvorlaufsperre erreicht"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_STREAM_DATA, FileReader.Flg.STOP, "Waiting for streaming data", "Warten auf Streamdaten"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_NC_DATA, FileReader.Flg.STOP, "Wait for NC data", "Warten auf NC Daten"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PROGRAMM_ENDE, FileReader.Flg.IGNORE, "Program finished", "Programm beendet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_ACHSE_DEC, FileReader.Flg.STOP, "Wait for axis", "Warte auf Achse"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SATZVORLAUF_AKTIV, FileReader.Flg.STOP, "Block search active", "Satzvorlauf aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.DECODER_SYNTAX_CHECK_ACTIVE, FileReader.Flg.IGNORE, "Syntax check active", "Syntaxcheck aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BEARBEIT_SIMU_AKTIV, FileReader.Flg.IGNORE, "Simulation active", "Bearb.Simulation aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SIGNAL, FileReader.Flg.STOP, "Wait for SIGNAL", "Warte auf SIGNAL"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_RESET_ACTIVE, FileReader.Flg.STOP, "Reset active", "Reset laeuft"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_DRIVE_COMMAND, FileReader.Flg.STOP, "Wait for drive command ready.", "Warten auf Antriebsignal: Ready"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PLC_WATCHDOG_EXPIRED, FileReader.Flg.STOP, "Alarm: Watchdog PLC", "Alarm: Watchdog PLC")
            };
            // _BahnStatus is the largest table, and almost every entry is STOP. IGNORE goes only
            // to MACRO_FIFO_LEER, AX_GR_IN_POS, HANDBETRIEB_AKTIV, PROGRAMM_ENDE,
            // SATZVORLAUF_AKTIV, BEARBEIT_SIMU_AKTIV and IPO_STATE_BACKWARD_STORAGE_DISABLED.
            // Twelve entries carry a list. Nine of them list WAIT_FOR_SOLLW alone, and two list
            // WAIT_FOR_NC_DATA alone. CHANNEL_BF_ERROR lists both WAIT_FOR_RESET and
            // WAIT_ERR_CONTINUE. A list is independent of the class: HANDBETRIEB_AKTIV is IGNORE
            // yet has one. WAIT_ERR_CONTINUE lists WAIT_FOR_NC_DATA here, lists WAIT_FOR_RESET in
            // _BAVOStatus, and has no list in _ChannelStatus or _SpindelStatus.
            // PLC_WATCHDOG_EXPIRED uses the one-text constructor here.
            this._BahnStatus = new FileReader.BFStatus[]
            {
        new FileReader.BFStatus(FileReader.BFStateFlag.INO_AKTIV, FileReader.Flg.STOP, "Interpolation active", "Interpolation aktiv", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.MACRO_FIFO_LEER, FileReader.Flg.IGNORE, "Macro-FIFO empty", "Makro-FIFO leer"),
        new FileReader.BFStatus(FileReader.BFStateFlag.AX_GR_IN_POS, FileReader.Flg.IGNORE, "Axisgroup in pos.", "Achsgruppe in Pos."),
        new FileReader.BFStatus(FileReader.BFStateFlag.TECHNO_PROZ_AKTIV, FileReader.Flg.STOP, "Techno active", "Techno aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SPINDEL_PROZ_AKTIV, FileReader.Flg.STOP, "Spindle process active", "Spindelprozeß ist aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_TECHNO, FileReader.Flg.STOP, "Wait for PLC-acknowledgement", "Warten auf SPS-Quitt."),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_BEWEG_FORTS, FileReader.Flg.STOP, "Wait to continue", "Warten auf Beweg-Forts."),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_PDU, FileReader.Flg.STOP, "Wait for acknowlede-PDU", "Warten auf Quittierungs-PDU"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_ERR_CONTINUE, FileReader.Flg.STOP, "Wait for ERR_CONT", "Warten auf ERR_CONT", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_NC_DATA
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_DWELL_TIME, FileReader.Flg.STOP, "Dwell time", "Verweilzeit"),
        new FileReader.BFStatus(FileReader.BFStateFlag.MACRO_FIFO_VOLL, FileReader.Flg.STOP, "Macro-FIFO full", "Makro-FIFO voll"),
        new FileReader.BFStatus(FileReader.BFStateFlag.HANDBETRIEB_AKTIV, FileReader.Flg.IGNORE, "Manual mode active", "Handbetrieb aktiv", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.MSG_PROZ_AKTIV, FileReader.Flg.STOP, "Message-process active", "Messageprozess aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_BEWEG_FORTS_CLEARED, FileReader.Flg.STOP, "WAIT_BEWEG_FORTS_CLEARED active", "WAIT_BEWEG_FORTS_CLEARED gesetzt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_VFG_AXES, FileReader.Flg.STOP, "Missing VFG of axis", "Warte auf Vorschubfreigabe einer Achse"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SUB_CALL_ACTIVE, FileReader.Flg.STOP, "Sub Call active", "Unterprogrammaufruf aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CLAMPING_ACTIVE, FileReader.Flg.STOP, "Clamping active", "Clamping aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_AXBLOCK_QUIT, FileReader.Flg.STOP, "WAIT_AXPLOCK_QUIT active", "WAIT_AXPLOCK_QUIT gesetzt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_AX_GR_IN_POS, FileReader.Flg.STOP, "Waiting axis in position", "Warte bis Achsgruppe in Position"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CHANNEL_BF_ERROR, FileReader.Flg.STOP, "Channel error", "Kanal im Fehler", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_RESET,
          FileReader.BFStateFlag.WAIT_ERR_CONTINUE
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.PROGRAMM_ENDE, FileReader.Flg.IGNORE, "Program finished", "Programm beendet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_ACHSE_IPO, FileReader.Flg.STOP, "Wait for axis", "Warte auf Achse"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SATZVORLAUF_AKTIV, FileReader.Flg.IGNORE, "Block search active", "Satzvorlauf aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BEARBEIT_SIMU_AKTIV, FileReader.Flg.IGNORE, "Simulation active", "Bearb.Simulation aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SIGNAL, FileReader.Flg.STOP, "Wait for SIGNAL", "Warte auf SIGNAL"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_RESET, FileReader.Flg.STOP, "Wait for RESET", "Warte auf RESET"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_RESET_ACTIVE, FileReader.Flg.STOP, "Reset active", "Reset laeuft"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_DRIVE_COMMAND, FileReader.Flg.STOP, "Wait for DRIVE COMMAND", "Warte auf Antriebskommando"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PLC_WATCHDOG_EXPIRED, FileReader.Flg.STOP, "Watchdog: PLC nicht aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_GLOBAL_PROG_TRIGGER, FileReader.Flg.STOP, "Wait: Global prg.-trigger", "Warten: Globaler Prg.-Trigger"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_GLOBAL_PROG_TRIGGER_CLEARED, FileReader.Flg.STOP, "Wait: Clear global prg.-trigger", "Warten: Loeschen globaler Prg.-Trigger"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAITING_FOR_ALL_MICRO_BLOCKS_WRITEABLE, FileReader.Flg.STOP, "Axes output suspending, wait micro blocks not empty", "Achsausgabe Suspendierung, warten da Mikroblocks voll", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_NC_DATA
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_LIFT_AXIS_IS_MOVED, FileReader.Flg.STOP, "lift axis is moved", "Lift Achse faehrt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.INO_INDP_AXIS_ACTIVE, FileReader.Flg.STOP, "At least one independent axis is interpolating", "Mind. eine unabhaengige Achse wird interpoliert", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_INDP_AXIS_SYN, FileReader.Flg.STOP, "Wait for synch. independent axes", "Warten: synch. unabhaengige Achse", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_INDP_AXIS_ASYN, FileReader.Flg.STOP, "Wait for asynch. independent axes", "Warten: asynch. unabhaengige Achse", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_SPINDLE_LINK_ACTIVE, FileReader.Flg.STOP, "Wait for active link in spindles", "Warten: Link zur Spindel"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_SUSPENDED_FOR_AXIS_PARAMETER_UPDATE, FileReader.Flg.STOP, "Axis parameter update: Interpolation was suspended", "Update Achsparameter: Keine Interpolation"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_BACKWARD_STORAGE_DISABLED, FileReader.Flg.IGNORE, "Turn off backward storage", "Rueckwaertsfahrspeicher ausgeschaltet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_SIMULATE_MOTION, FileReader.Flg.STOP, "Simulate motion", "Simulierte Bewegung"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_BACKWARD_MOTION, FileReader.Flg.STOP, "Command for ipo to move backward", "Befehl: IPO Rueckwaertsbewegung"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_SPEED_LIMIT_DETECT, FileReader.Flg.STOP, "Speed limit underflow detected ", "Geschwindigkeit: unteres Limit unterschritten"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_PROTO_OUT_FIFO_FULL, FileReader.Flg.STOP, "Visu fifo is full", "Visu. FIFO voll"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_TRAFO_PTP_ACTIVE, FileReader.Flg.STOP, "PTP-trafo active", "PTP-Trafo aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_WAIT_FILTER_IN_POS, FileReader.Flg.STOP, "Filter: target position not reached", "Filter; Zielposition nicht erreicht", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_WAIT_MAN_MODE, FileReader.Flg.STOP, "Wait: manual mode inactive", "Warten: Handbetrieb nicht aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_WAIT_MESSAGE_ACKN, FileReader.Flg.STOP, "Wait: PDU form BF channel", "Warten: PDU von BF Channel"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_DRIVE_INSTR_ACKN, FileReader.Flg.STOP, "Wait: acknoeledge #DRIVE command", "Warten: Quittierung #DRIVE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_LR_POS_KORR, FileReader.Flg.STOP, "Wait: correction of position", "Warten: Pos.-Korrektur durch Lageregler"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_LR_MEASURE_ABORTED, FileReader.Flg.STOP, "Wait: abortion of measurement process", "Warten: Abbruch Messprozess in Lageregler", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_MEAS_PROC_TERMINATED, FileReader.Flg.STOP, "Wait: end of active measurement process", "Warten: Ende Messprozess", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_STAT_MACHINE_LOCK, FileReader.Flg.STOP, "Machine lock active", "Machinensperre aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_BEWEG_FORTS_AFTER_COLLISION, FileReader.Flg.STOP, "Collsion: wait for motion continue", "Kollision: Warten auf Bewegung fortsetzen"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_SUSPEND_AXIS_OUTPUT, FileReader.Flg.STOP, "Axes output suspended, channel waiting", "Achsausgabe suspendiert, Kanal wartet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_IN_ACTIVE, FileReader.Flg.STOP, "ON synch. process active", "Einsynchronisationsprozess aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_OUT_ACTIVE, FileReader.Flg.STOP, "OUT synch. process active", "Aussynchronisationsprozess aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_WAIT_MEAS_VALUE, FileReader.Flg.STOP, "WAIT:Band measurement value", "Warten auf Bandmesswert"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_STOP_ACTIVE, FileReader.Flg.STOP, "STOP synchronisation process active", "STOP-Synchronisationsprozess aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_HOLD_LIMITS_CTRL, FileReader.Flg.STOP, "v-control to switch on software limit switch is active", "v-Regelung zum Einhalten des SWE ist aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_WAIT_MV_BLOCK, FileReader.Flg.STOP, "Sync IN wait for motion block", "Sync IN wartet auf Bewegungssatz"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_ERROR_DETECTED, FileReader.Flg.STOP, "Error detected during synchronization to a conveyor", "Fehler bei Synch. der Foederanlage"),
        new FileReader.BFStatus(FileReader.BFStateFlag.TRANSMIT_TO_PLC_NOT_POSSIBLE, FileReader.Flg.STOP, "Interface of PLC busy", "Interface zur PLC belegt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_E_FEEDHOLD, FileReader.Flg.STOP, "E-Feedhold", "E-Feedhold"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_EMF_APPR_MOVE_ACTIVE, FileReader.Flg.STOP, "Active: approaching move to edge", "Anfahrt zur Kante aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_EMF_DWELL_TIME_ACTIVE, FileReader.Flg.STOP, "Active: edge dwell time", "Kante: Umkehrzeit aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_EMF_LEAV_MOVE_ACTIVE, FileReader.Flg.STOP, "Active: leaving move from edge", "Abfahrt von Kante aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.TOOL_LIFE_SUPPRESS_CAPTURE_ACTIVE, FileReader.Flg.STOP, "Tool life capturing suppressed activ", "Werkzeug-Standzeiterfassung ausgeschaltet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_WAIT_SAI_MEAS_VALUE, FileReader.Flg.STOP, "Wait for maes value from SAI", "Warten: Messwert von SAI"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONVEYOR_SYNC_TOOK_MEAS_VALUE, FileReader.Flg.STOP, "Sync. function took meas value", "Sync. Funktion nimmt Messwert"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_MANUAL_INCL_ACTIVE, FileReader.Flg.STOP, "IPO und Handbetrieb aktiv (G201)", "IPO und Handbetrieb aktiv (G201)", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.SLOPE_SUPPLY_PROBLEM, FileReader.Flg.STOP, "Internal FIFO empty", "Interner FIFO leer")
            };
            // _BAVOStatus: IGNORE goes only to BF_GESTARTET, COLLISION_CONTROL_ACTIVE,
            // INTERN_BUFFER_LEER, PROGRAMM_ENDE and BEARBEIT_SIMU_AKTIV, and every other entry is
            // STOP. INTERN_BUFFER_LEER is IGNORE and INTERN_BUFFER_VOLL is STOP, the same split
            // _SpindelStatus uses. WAIT_ERR_CONTINUE occurs twice, both times listing
            // WAIT_FOR_RESET. The two occurrences differ only in their texts. Several entries
            // repeat the first text as the second, such as WAIT_FOR_SIGNAL and BF_RESET_ACTIVE.
            // The last three entries (WAIT_SCENE_RESTORE, COLL_PRINT_UPLOADING and
            // SCENE_PRINT_UPLOADING) use the one-text constructor. Here SATZVORLAUF_AKTIV is
            // classed STOP, as in _DecoderStatus.
            this._BAVOStatus = new FileReader.BFStatus[]
            {
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_GESTARTET, FileReader.Flg.IGNORE, "BF started", "BF gestartet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.COLLISION_CONTROL_ACTIVE, FileReader.Flg.IGNORE, "Collision control active", "Kollisionsueberwachung aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.COLLISION_CONTROL_RESET, FileReader.Flg.STOP, "Reset of collision control active", "Reset der Kollisionsueberwachung aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.LIFT_UP_IS_ACTIVE, FileReader.Flg.STOP, "Lift-up activ", "Lift-up aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_ERR_CONTINUE, FileReader.Flg.STOP, "Wait for continue after error", "Warten auf ERR_CONT", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_RESET
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_ERR_CONTINUE, FileReader.Flg.STOP, "Wait for ERR_CONT", "Warten auf ERR_CONT_", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_RESET
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.INTERN_BUFFER_LEER, FileReader.Flg.IGNORE, "Buffer is empty", "Buffer leer"),
        new FileReader.BFStatus(FileReader.BFStateFlag.INTERN_BUFFER_VOLL, FileReader.Flg.STOP, "Buffer full", "Buffer voll"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PROGRAMM_ENDE, FileReader.Flg.IGNORE, "Program finished", "Programm beendet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_ACHSE_BAVO, FileReader.Flg.STOP, "Wait for axis", "Warte auf Achse"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SATZVORLAUF_AKTIV, FileReader.Flg.STOP, "Block search active", "Satzvorlauf aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BEARBEIT_SIMU_AKTIV, FileReader.Flg.IGNORE, "Simulation active", "Simulation activ"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SIGNAL, FileReader.Flg.STOP, "Wait for SIGNAL", "Wait for SIGNAL"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_RESET_ACTIVE, FileReader.Flg.STOP, "Reset active", "Reset active"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_DRIVE_COMMAND, FileReader.Flg.STOP, "Wait for drive command ready.", "Wait for drive command ready."),
        new FileReader.BFStatus(FileReader.BFStateFlag.PLC_WATCHDOG_EXPIRED, FileReader.Flg.STOP, "Alarm: Watchdog PLC", "Alarm: Watchdog PLC"),
        new FileReader.BFStatus(FileReader.BFStateFlag.COLLISION_CONTROL_COMMAND, FileReader.Flg.STOP, "Executing collision control command", "Collision control Befehl aktive"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_BAVO_FIN, FileReader.Flg.STOP, "path preperation waiting", "Bahnplanung wartet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_COLL_RESTORE, FileReader.Flg.STOP, "Waiting #COLL RESTORE", "Warte #COLL RESTORE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_SCENE_RESTORE, FileReader.Flg.STOP, "Waiting #SCENE RESTORE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.COLL_PRINT_UPLOADING, FileReader.Flg.STOP, "#COLL PRINT SYN uploading"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SCENE_PRINT_UPLOADING, FileReader.Flg.STOP, "#SCENE PRINT SYN uploading")
            };
            // _WRKStatus: nine entries, none with a list. Only WRK_ERROR_INTERN is STOP, and the
            // WRK_* and CONT_PRO_* entries are all IGNORE. None of these flags occurs in any other
            // table, so a change here affects no other table's classification. Every entry carries
            // two texts.
            this._WRKStatus = new FileReader.BFStatus[]
            {
        new FileReader.BFStatus(FileReader.BFStateFlag.WRK_ACTIVE, FileReader.Flg.IGNORE, "WRK active", "WRK aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WRK_SELECTED, FileReader.Flg.IGNORE, "WRK selected", "WRK angewaehlt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WRK_ERROR_INTERN, FileReader.Flg.STOP, "WRK error state", "WRK im Fehlerzustand"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONT_PRO_IDLE, FileReader.Flg.IGNORE, "Contour masking idle mode", "Konturausblenden im Ruhezustand"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONT_PRO_SELECTED, FileReader.Flg.IGNORE, "Contour masking selected", "Konturausblenden angewaehlt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONT_PRO_ACTIVE, FileReader.Flg.IGNORE, "Contour masking active", "Konturausblenden active"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CONT_PRO_ABORT_FLUSH, FileReader.Flg.IGNORE, "Contour masking abort", "Konturausblenden Abbruch"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WRK_INNER_CORNER_READ_IN, FileReader.Flg.IGNORE, "Inner corner selection: read in blocks", "Inneneckanwahl: Saetze einlesen"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WRK_INNER_CORNER_PROCESS_BLOCKS, FileReader.Flg.IGNORE, "Inner corner selection: process blocks", "Inneneckanwahl: Saetze verarbeiten")
            };
            // _KOMMUStatus: three entries. KOMM_AKTIV is IGNORE, while WAIT_FOR_INIT and
            // KOMMUNIK_FEHLER are STOP. Some texts keep trailing spaces, such as "Wait for
            // communication ID " and the German text of KOMMUNIK_FEHLER. Anything that compares or
            // trims these strings sees those spaces as written. None of these flags appears in
            // another table.
            this._KOMMUStatus = new FileReader.BFStatus[]
            {
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_INIT, FileReader.Flg.STOP, "Wait for communication ID ", "Warten auf Teilnehmerkennungen "),
        new FileReader.BFStatus(FileReader.BFStateFlag.KOMM_AKTIV, FileReader.Flg.IGNORE, "Communication is active", "Kommunikation aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.KOMMUNIK_FEHLER, FileReader.Flg.STOP, "Communication error", "Fehler in der Kommunikation  ")
            };
            // _ChannelStatus is the only table that uses Flg.STATE. The first six entries are
            // BIT_MCM_* flags with a single text each. STANDBY, AUTOMATIC, MDI and MANUAL are
            // STATE, while REFERENCE and BATCH are STOP. MDI, MANUAL and REFERENCE each list
            // WAIT_FOR_SOLLW together with WAIT_FOR_MESSW, and these are the only lists in the
            // file that name WAIT_FOR_MESSW. The remaining entries reuse flags from the other
            // tables with their own classes. PLC_WATCHDOG_EXPIRED again uses the one-text
            // constructor.
            this._ChannelStatus = new FileReader.BFStatus[]
            {
        new FileReader.BFStatus(FileReader.BFStateFlag.BIT_MCM_STANDBY, FileReader.Flg.STATE, "STANDBY"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BIT_MCM_AUTOMATIC, FileReader.Flg.STATE, "AUTOMATIC"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BIT_MCM_MDI, FileReader.Flg.STATE, "MDI", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW,
          FileReader.BFStateFlag.WAIT_FOR_MESSW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.BIT_MCM_MANUAL, FileReader.Flg.STATE, "MANUAL", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW,
          FileReader.BFStateFlag.WAIT_FOR_MESSW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.BIT_MCM_REFERENCE, FileReader.Flg.STOP, "REFERENCE", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW,
          FileReader.BFStateFlag.WAIT_FOR_MESSW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.BIT_MCM_BATCH, FileReader.Flg.STOP, "BATCH"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_ERR_CONTINUE, FileReader.Flg.STOP, "Wait for ERR_CONT", "Warten auf Fortsetzen nach Fehler"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PROGRAMM_ENDE, FileReader.Flg.IGNORE, "Program finished", "Programm beendet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_ACHSE_IPO, FileReader.Flg.STOP, "Wait for axis", "Warte auf Achse"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SATZVORLAUF_AKTIV, FileReader.Flg.IGNORE, "Block search active", "Satzvorlauf aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BEARBEIT_SIMU_AKTIV, FileReader.Flg.IGNORE, "Simulation is active", "Bearbeitungssimu aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SIGNAL, FileReader.Flg.STOP, "Wait for SIGNAL", "Warte auf SIGNAL"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_RESET_ACTIVE, FileReader.Flg.STOP, "Reset is active", "Reset aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_DRIVE_COMMAND, FileReader.Flg.STOP, "Wait for drive command ready", "Warten auf Antriebsignal: Ready"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PLC_WATCHDOG_EXPIRED, FileReader.Flg.STOP, "PLC Watchdog expired")
            };
            // _SpindelStatus starts much like _BahnStatus, but many classes are reversed.
            // INO_AKTIV, WAIT_BEWEG_FORTS and WAIT_DWELL_TIME are IGNORE here but STOP there, and
            // MACRO_FIFO_LEER is STOP here but IGNORE there. RPF_AKTIV and WARTE_AUF_ACHSE_SPDL
            // occur only in this table. From WAIT_GLOBAL_PROG_TRIGGER to the end, every entry is
            // IGNORE and has a single text equal to its flag name. IPO_STATE_WAIT_FILTER_IN_POS
            // keeps its WAIT_FOR_SOLLW list even though it is IGNORE. INO_AKTIV and
            // HANDBETRIEB_AKTIV also list WAIT_FOR_SOLLW, as they do in _BahnStatus.
            this._SpindelStatus = new FileReader.BFStatus[]
            {
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_GESTARTET, FileReader.Flg.IGNORE, "Started", "BF gestartet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.INO_AKTIV, FileReader.Flg.IGNORE, "Interpolation active", "Interpolation aktiv", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.MACRO_FIFO_LEER, FileReader.Flg.STOP, "Macro-FIFO empty", "Makro-FIFO leer"),
        new FileReader.BFStatus(FileReader.BFStateFlag.AX_GR_IN_POS, FileReader.Flg.IGNORE, "Axisgroup in pos.", "Achsgruppe in Pos."),
        new FileReader.BFStatus(FileReader.BFStateFlag.TECHNO_PROZ_AKTIV, FileReader.Flg.STOP, "Techno active", "Techno aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.RPF_AKTIV, FileReader.Flg.STOP, "Referencing activ", "RPF aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SPINDEL_PROZ_AKTIV, FileReader.Flg.IGNORE, "Spindle process active", "Spindelprozeß ist aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.MSG_PROZ_AKTIV, FileReader.Flg.IGNORE, "A message will be send from NC-program.", "Eine Message aus dem NC-Programm wird verschickt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_TECHNO, FileReader.Flg.STOP, "Wait for PLC-acknowledgement", "Warten auf SPS-Quitt."),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_BEWEG_FORTS, FileReader.Flg.IGNORE, "Wait to continue", "Warten auf Beweg-Forts."),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_PDU, FileReader.Flg.STOP, "Wait for acknowlede-PDU", "Warten auf Quittierungs-PDU"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_ERR_CONTINUE, FileReader.Flg.STOP, "Wait for ERR_CONT", "Warten auf ERR_CONT"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_DWELL_TIME, FileReader.Flg.IGNORE, "Dwell time", "Verweilzeit"),
        new FileReader.BFStatus(FileReader.BFStateFlag.MACRO_FIFO_VOLL, FileReader.Flg.STOP, "Macro-FIFO full", "Makro-FIFO voll"),
        new FileReader.BFStatus(FileReader.BFStateFlag.HANDBETRIEB_AKTIV, FileReader.Flg.IGNORE, "Manual mode active", "Handbetrieb aktiv", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_BEWEG_FORTS_CLEARED, FileReader.Flg.IGNORE, "WAIT_BEWEG_FORTS_CLEARED active", "WAIT_BEWEG_FORTS_CLEARED gesetzt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_VFG_AXES, FileReader.Flg.STOP, "Missing VFG of axis", "Warte auf Vorschubfreigabe einer Achse"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SUB_CALL_ACTIVE, FileReader.Flg.IGNORE, "Sub Call active", "Unterprogrammaufruf aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.TRANSMIT_TO_PLC_NOT_POSSIBLE, FileReader.Flg.STOP, "Transmit to PLC not possible", "Senden von Daten an PLC nicht moeglich."),
        new FileReader.BFStatus(FileReader.BFStateFlag.CLAMPING_ACTIVE, FileReader.Flg.IGNORE, "Clamping active", "Clamping aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.INTERN_BUFFER_LEER, FileReader.Flg.IGNORE, "Buffer is empty", "Buffer leer"),
        new FileReader.BFStatus(FileReader.BFStateFlag.INTERN_BUFFER_VOLL, FileReader.Flg.STOP, "Buffer is full", "Buffer voll"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_AX_GR_IN_POS, FileReader.Flg.STOP, "Waiting axis in position", "Warte bis Achsgruppe in Position"),
        new FileReader.BFStatus(FileReader.BFStateFlag.CHANNEL_BF_ERROR, FileReader.Flg.STOP, "Channel error", "Kanal im Fehler"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PROGRAMM_ENDE, FileReader.Flg.IGNORE, "Program finished", "Programm beendet"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WARTE_AUF_ACHSE_SPDL, FileReader.Flg.STOP, "Wait for axis", "Warte auf Achse"),
        new FileReader.BFStatus(FileReader.BFStateFlag.SATZVORLAUF_AKTIV, FileReader.Flg.IGNORE, "Block search active", "Satzvorlauf aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BEARBEIT_SIMU_AKTIV, FileReader.Flg.IGNORE, "Machining simulation active", "Bearb.Simulation aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_SIGNAL, FileReader.Flg.STOP, "Wait for SIGNAL", "Warte auf SIGNAL"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_RESET_ACTIVE, FileReader.Flg.STOP, "Reset active", "Reset ist aktiv"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_DRIVE_COMMAND, FileReader.Flg.STOP, "Wait for drive command ready.", "Warten auf Antriebsignal: Ready"),
        new FileReader.BFStatus(FileReader.BFStateFlag.PLC_WATCHDOG_EXPIRED, FileReader.Flg.STOP, "Alarm: Watchdog PLC", "Alarm: Watchdog PLC"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_AXBLOCK_QUIT, FileReader.Flg.STOP, "WAIT_AXPLOCK_QUIT gesetzt", "WAIT_AXPLOCK_QUIT gesetzt"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_GLOBAL_PROG_TRIGGER, FileReader.Flg.IGNORE, "WAIT_GLOBAL_PROG_TRIGGER"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_GLOBAL_PROG_TRIGGER_CLEARED, FileReader.Flg.IGNORE, "WAIT_GLOBAL_PROG_TRIGGER_CLEARED"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAITING_FOR_ALL_MICRO_BLOCKS_WRITEABLE, FileReader.Flg.IGNORE, "WAITING_FOR_ALL_MICRO_BLOCKS_WRITEABLE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.INO_INDP_AXIS_ACTIVE, FileReader.Flg.IGNORE, "INO_INDP_AXIS_ACTIVE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_INDP_AXIS_SYN, FileReader.Flg.IGNORE, "WAIT_INDP_AXIS_SYN"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_INDP_AXIS_ASYN, FileReader.Flg.IGNORE, "WAIT_INDP_AXIS_ASYN"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_SPINDLE_LINK_ACTIVE, FileReader.Flg.IGNORE, "WAIT_SPINDLE_LINK_ACTIVE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_SUSPENDED_FOR_AXIS_PARAMETER_UPDATE, FileReader.Flg.IGNORE, "IPO_SUSPENDED_FOR_AXIS_PARAMETER_UPDATE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_BACKWARD_STORAGE_DISABLED, FileReader.Flg.IGNORE, "IPO_STATE_BACKWARD_STORAGE_DISABLED"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_SIMULATE_MOTION, FileReader.Flg.IGNORE, "IPO_STATE_SIMULATE_MOTION"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_BACKWARD_MOTION, FileReader.Flg.IGNORE, "IPO_STATE_BACKWARD_MOTION"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_SPEED_LIMIT_DETECT, FileReader.Flg.IGNORE, "IPO_STATE_SPEED_LIMIT_DETECT"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_PROTO_OUT_FIFO_FULL, FileReader.Flg.IGNORE, "IPO_STATE_PROTO_OUT_FIFO_FULL"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_TRAFO_PTP_ACTIVE, FileReader.Flg.IGNORE, "IPO_STATE_TRAFO_PTP_ACTIVE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_WAIT_FILTER_IN_POS, FileReader.Flg.IGNORE, "IPO_STATE_WAIT_FILTER_IN_POS", new ArrayList()
        {
          FileReader.BFStateFlag.WAIT_FOR_SOLLW
        }),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_WAIT_MAN_MODE, FileReader.Flg.IGNORE, "IPO_STATE_WAIT_MAN_MODE"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_STATE_WAIT_MESSAGE_ACKN, FileReader.Flg.IGNORE, "IPO_STATE_WAIT_MESSAGE_ACKN"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_FOR_DRIVE_INSTR_ACKN, FileReader.Flg.IGNORE, "WAIT_FOR_DRIVE_INSTR_ACKN"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_LR_POS_KORR, FileReader.Flg.IGNORE, "WAIT_LR_POS_KORR"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_LR_MEASURE_ABORTED, FileReader.Flg.IGNORE, "WAIT_LR_MEASURE_ABORTED"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_MEAS_PROC_TERMINATED, FileReader.Flg.IGNORE, "WAIT_MEAS_PROC_TERMINATED"),
        new FileReader.BFStatus(FileReader.BFStateFlag.BF_STAT_MACHINE_LOCK, FileReader.Flg.IGNORE, "BF_STAT_MACHINE_LOCK"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_BEWEG_FORTS_AFTER_COLLISION, FileReader.Flg.IGNORE, "WAIT_BEWEG_FORTS_AFTER_COLLISION"),
        new FileReader.BFStatus(FileReader.BFStateFlag.WAIT_SUSPEND_AXIS_OUTPUT, FileReader.Flg.IGNORE, "WAIT_SUSPEND_AXIS_OUTPUT"),
        new FileReader.BFStatus(FileReader.BFStateFlag.IPO_LIFT_AXIS_IS_MOVED, FileReader.Flg.IGNORE, "IPO_LIFT_AXIS_IS_MOVED")
            };
        }
    }
}
