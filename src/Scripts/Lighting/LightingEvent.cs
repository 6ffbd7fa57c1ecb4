public class LightingEvent : GameEvent {
}
