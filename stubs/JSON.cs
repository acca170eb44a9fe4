// Stand-in for the JSON library's object type (not a rebuild): src/ only names the type.
public class JSON { }
