using Xunit;
public class Smoke { [Fact] public void Roda() { Assert.Equal(4, UTIL.Conv.CInt("4")); } }
