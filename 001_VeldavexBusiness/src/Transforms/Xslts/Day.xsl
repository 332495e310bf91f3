<?xml version="1.0" encoding="utf-8"?>
<!-- Day, news and latest pages: each programme block becomes day/item. para holds the block's
     lines joined by CRLF (the length line first, the description last). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" />
  <xsl:template match="/">
    <day>
      <xsl:for-each select="//div[@class='item']">
        <item>
          <date><xsl:value-of select="normalize-space(div[@class='date'])" /></date>
          <name><xsl:value-of select="normalize-space(a[@class='name'])" /></name>
          <image><xsl:value-of select="img/@src" /></image>
          <url><xsl:value-of select="a[@class='name']/@href" /></url>
          <para>
            <xsl:for-each select="div[@class='para']/p">
              <xsl:if test="position() &gt; 1">
                <xsl:text disable-output-escaping="yes">&amp;#13;</xsl:text>
                <xsl:text>&#10;</xsl:text>
              </xsl:if>
              <xsl:value-of select="normalize-space(.)" />
            </xsl:for-each>
          </para>
        </item>
      </xsl:for-each>
    </day>
  </xsl:template>
</xsl:stylesheet>
